/*
 * Holds one user's resolution on a statement, together with a fixed brush for showing it: green
 * for accept, red for reject and black for none. The constructor chooses the colour from the
 * resolution, and the private setters keep all three values fixed after construction.
 */
using System;
using System.Windows.Media;
using Extensions.CommonTypes;
using static Extensions.CommonTypes.Analytics.CommonStatement.AcceptingUser;
using Extensions.CommonTypes.GeneralType;

namespace ClientUserControls.ViewModels.Profiles.Applications.ApplicationLogic.Additional
{
	 
	public class AcceptingStatementUser
	{
		 
		private CommonUser accepting_user;

		 
		private EResolution resolution;

		 
		private SolidColorBrush resolution_color;

		 
		public CommonUser AcceptingUser
		{
			get => accepting_user;
			private set => accepting_user = value;
		}

		 
		public EResolution Resolution
		{
			get => resolution;
			private set => resolution = value;
		}

		 
		public SolidColorBrush ResolutionColor
		{
			get => resolution_color;
			private set => resolution_color = value;
		}

		 
		public AcceptingStatementUser(EResolution resolution, CommonUser common_user)
		{
			this.resolution = resolution;
			this.accepting_user = common_user;

			switch (resolution)
			{
				case EResolution.Accept:
					ResolutionColor = new SolidColorBrush(Colors.Green);
					// Freezing makes the brush unmodifiable, so WPF can share it and use it from
					// threads other than the one that created it.
					ResolutionColor.Freeze();
					break;
				case EResolution.Reject:
					ResolutionColor = new SolidColorBrush(Colors.Red);
					ResolutionColor.Freeze();
					break;
				case EResolution.None:
					ResolutionColor = new SolidColorBrush(Colors.Black);
					ResolutionColor.Freeze();
					break;
				// An enum value outside the three handled cases, such as one cast from an integer,
				// fails construction instead of leaving the colour null.
				default:
					throw new ArgumentOutOfRangeException(nameof(resolution), resolution, null);
			}
		}


	}
}
