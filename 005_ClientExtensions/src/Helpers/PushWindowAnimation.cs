/*
 * Builds one WPF storyboard that shows a window, fades it in, holds it, fades it out and hides it,
 * then reports completion through OnCompleted. The constructor wires four animations against the
 * window's Visibility and Opacity. Begin starts them and Stop halts them. Dispose detaches the
 * Completed handler and drops the storyboard, after which Begin and Stop can no longer be called.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace ClientExtensions.Helpers
{
    public class PushWindowAnimation : IDisposable
    {
        #region Public Events

        public event EventHandler OnCompleted;

        #endregion

        #region Private Fields

        private Storyboard show_storyboard;
        /// <summary>
        /// Both durations are in seconds: a 1 s fade in, 18 s held visible and a 1 s fade out. The
        /// fade out therefore starts at 19 s, and the whole storyboard lasts 20 s.
        /// </summary>
        private const int AnimationDuration = 1;
        private const int IdleDuration = 18;

        #endregion

        #region Public Constructors & Finalizers

        /// <summary>
        /// Throws if window is null. The window is not stored; it is only set as the target of each
        /// animation.
        /// </summary>
        public PushWindowAnimation(Window window)
        {
            if (window == null)
                throw new ArgumentNullException($"{nameof(window)}");

            show_storyboard = new Storyboard();

            // Sets Visible at time 0 so the window can be seen while its opacity rises.
            ObjectAnimationUsingKeyFrames visibility_storyboard = new ObjectAnimationUsingKeyFrames
            {
                BeginTime = TimeSpan.FromSeconds(0)
            };

            Storyboard.SetTarget(visibility_storyboard, window);
            Storyboard.SetTargetProperty(visibility_storyboard, new PropertyPath(UIElement.VisibilityProperty));

            DiscreteObjectKeyFrame frame = new DiscreteObjectKeyFrame()
            {
                KeyTime = TimeSpan.FromSeconds(0),
                Value = Visibility.Visible
            };
            visibility_storyboard.KeyFrames.Add(frame);

            show_storyboard.Children.Add(visibility_storyboard);

            // There is no From value, so the fade starts at the window's current opacity. A window
            // already at opacity 1 shows no visible fade.
            DoubleAnimation fade_in_opacity = new DoubleAnimation
            {
                To = 1,
                Duration = TimeSpan.FromSeconds(AnimationDuration),
            };
            Storyboard.SetTarget(fade_in_opacity, window);
            Storyboard.SetTargetProperty(fade_in_opacity, new PropertyPath(UIElement.OpacityProperty));

            show_storyboard.Children.Add(fade_in_opacity);

            // Begins after the fade in plus the idle time (1 + 18 = 19 s) and ends at 20 s.
            DoubleAnimation fade_out_opacity = new DoubleAnimation
            {
                To = 0,
                BeginTime = TimeSpan.FromSeconds(AnimationDuration + IdleDuration),
                Duration = TimeSpan.FromSeconds(AnimationDuration),
            };
            Storyboard.SetTarget(fade_out_opacity, window);
            Storyboard.SetTargetProperty(fade_out_opacity, new PropertyPath(UIElement.OpacityProperty));

            show_storyboard.Children.Add(fade_out_opacity);

            ObjectAnimationUsingKeyFrames visibility_storyboard2 = new ObjectAnimationUsingKeyFrames
            {
                BeginTime = TimeSpan.FromSeconds(AnimationDuration + IdleDuration)
            };

            Storyboard.SetTarget(visibility_storyboard2, window);
            Storyboard.SetTargetProperty(visibility_storyboard2, new PropertyPath(UIElement.VisibilityProperty));

            // KeyTime counts from this animation's BeginTime of 19 s, so Hidden takes effect at 20
            // s, just as the fade out reaches 0.
            DiscreteObjectKeyFrame frame2 = new DiscreteObjectKeyFrame()
            {
                KeyTime = TimeSpan.FromSeconds(AnimationDuration),
                Value = Visibility.Hidden
            };
            visibility_storyboard2.KeyFrames.Add(frame2);

            show_storyboard.Children.Add(visibility_storyboard2);

            // Completed fires once the last child ends at 20 s. It is forwarded as OnCompleted,
            // with this object as the sender.
            show_storyboard.Completed += ShowStoryboard_Completed;
        }

        #endregion

        #region Private Methods

        private void ShowStoryboard_Completed(object sender, EventArgs e)
        {
            OnCompleted?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Public Methods

        public void Begin()
        {
            show_storyboard.Begin();
        }

        public void Stop()
        {
            show_storyboard.Stop();
        }

        /// <summary>
        /// Unsubscribing removes the storyboard's reference to this object. The field is then
        /// nulled, so calling Begin or Stop afterwards throws NullReferenceException.
        /// </summary>
        public void Dispose()
        {
            show_storyboard.Completed -= ShowStoryboard_Completed;
            show_storyboard = null;
        }

        #endregion
    }
}
