/*
 * Code-behind for a grouped DataGrid of ProjectControlKit rows. It turns grid edit events into
 * view-model commands, scrolls to a stage group and shows its kits when a navigation event
 * arrives, opens and delay-closes comment popups, and runs drag-and-drop moves of kits. The
 * constructor takes the view model from the XAML DataContext; without one, view_model and
 * popup_interrupter stay null. BeginningEdit and CellEditEnding bracket every edit: the first
 * clears placeholder text and resets the last picked date, and the second decides by column and
 * pressed keys whether to save, undo or keep a draft.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using ClientExtensions.Helpers;
using ClientExtensions.Helpers.Timers.ActionInterrupters;
using ClientProjectControl.CommonItems;
using ClientProjectControl.Extensions;
using ClientProjectControl.ViewModels;
using Extensions;

using Prism.Ioc;

namespace ClientProjectControl.Views
{
	public partial class ProjectControlView
	{
		/// <summary>
		/// Read from DataContext in the constructor and used by nearly every handler.
		/// </summary>
		private readonly ProjectControlViewModel view_model;

		/// <summary>
		/// One slot, so only one OpenGroupOnNavigation scroll runs at a time; a later navigation
		/// waits until the earlier one releases in its finally block.
		/// </summary>
		private readonly SemaphoreSlim navigation_semaphore_slim = new SemaphoreSlim(1);
		/// <summary>
		/// Table_OnLoaded can fire more than once, so this keeps OpenStageEvent subscribed a single
		/// time.
		/// </summary>
		private bool is_navigation_subscribed;

		/// <summary>
		/// Dispatcher timer that calls Timer_Elapsed; mouse-leave handlers restart it, and it is
		/// stopped once a popup is closed or none is open.
		/// </summary>
		private readonly ITimerActionInterrupter popup_interrupter;

		/// <summary>
		/// True between BeginningEdit and CellEditEnding, so moving the mouse out of a row while
		/// editing does not start a drag.
		/// </summary>
		private bool is_editing;

		/// <summary>
		/// Brush of the drop-target border before highlighting, captured on the first DragOver and
		/// restored on DragLeave and Drop.
		/// </summary>
		private Brush border_brush;

		public ProjectControlView()
		{
			this.InitializeComponent();

			if (this.DataContext is ProjectControlViewModel view_model)
			{
				this.view_model = view_model;

				popup_interrupter = TimerActionInterrupter.GetDispatcherTimerActionInterrupter(Timer_Elapsed);

				// Lets the view model ask the view to focus a kit's row through ReturnKitFocus.
				ContainerLocator.Current.Resolve<Prism.Events.IEventAggregator>()
					.GetEvent<ReturnKitFocus>()
					.Subscribe(FocusCell);
			}
		}

		/// <summary>
		/// Selects the row whose kit matches both stage id and KitIndex and focuses its first
		/// displayed cell. Only rows present in the visual tree are searched, so a row scrolled out
		/// of view is not found and nothing happens.
		/// </summary>
		private void FocusCell(ProjectControlKit obj)
		{
			IEnumerable<DataGridRow> rows = Table.FindVisualChildren<DataGridRow>();

			IEnumerable<DataGridRow> stage_rows = rows.Where(row => row.Item is ProjectControlKit kit
				&& kit.Stage.Id == obj.Stage.Id);
			DataGridRow row_to_focus = stage_rows.FirstOrDefault(row => row.Item is ProjectControlKit kit
				&& kit.KitIndex == obj.KitIndex);

			if (row_to_focus is not null)
			{
				row_to_focus.IsSelected = true;

				IEnumerable<DataGridCell> cells = row_to_focus.FindVisualChildren<DataGridCell>();
				DataGridCell cell = cells.FirstOrDefault(cell => cell.Column.DisplayIndex == 0);

				if (cell is not null)
					Keyboard.Focus(cell);
			}
		}

		private void ViewSource_OnFilter(object sender, FilterEventArgs e)
		{
			// Empty rows keep the event's default acceptance, so draft rows are not hidden by
			// IsVisible.
			if (e.Item is ProjectControlKit { IsEmpty: false } kit)
				e.Accepted = kit.IsVisible;
		}

		private void DataGrid_OnCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
		{
			is_editing = false;

			if (e.Row.Item is ProjectControlKit control_kit)
			{
				switch (e.Column.DisplayIndex)
				{
					// Code column. Return saves even a draft, Escape undoes with true, and any
					// other exit keeps the draft and restores placeholder text if the code is
					// empty. Example: on a new empty row, typing a code and pressing Return calls
					// EditCreateKit, while pressing Tab keeps it as a draft.
					case 0:
					{
						if ((!control_kit.IsEmpty || Keyboard.IsKeyDown(Key.Return)) &&
						    !Keyboard.IsKeyDown(Key.Escape))
							view_model.CommandsAndMethodsControl.EditCreateKit(control_kit).ForgetSafely();
						else if (Keyboard.IsKeyDown(Key.Escape))
							view_model.CommandsAndMethodsControl.UndoEditCommand.Execute(true);
						else
						{
							view_model.CommandsAndMethodsControl.ManageKitDraft(control_kit);

							if (control_kit.KitCode.Length == 0)
								control_kit.KitCode = "Введите шифр";
						}

						break;
					}
					// Name column. An existing kit saves its name and Escape undoes with false; on
					// a draft, Tab with a non-blank code creates the kit, otherwise the draft is
					// kept and an empty name gets placeholder text back.
					case 1:
					{
						if (!control_kit.IsEmpty && !Keyboard.IsKeyDown(Key.Escape))
							view_model.CommandsAndMethodsControl.EditKitNameAsync(control_kit).ForgetSafely();
						else if (Keyboard.IsKeyDown(Key.Escape))
							view_model.CommandsAndMethodsControl.UndoEditCommand.Execute(false);
						else if (Keyboard.IsKeyDown(Key.Tab) && !string.IsNullOrWhiteSpace(control_kit.KitCode))
							view_model.CommandsAndMethodsControl.EditCreateKit(control_kit).ForgetSafely();
						else
						{
							view_model.CommandsAndMethodsControl.ManageKitDraft(control_kit);

							if (control_kit.KitName.Length == 0)
								control_kit.KitName = "Введите наименование";
						}

						break;
					}
					case 2:
					{
						// A draft's date is not saved from this column. Only a committed edit with a
						// date picked in it (BeginningEdit clears the last pick) sends a date.
						if (!control_kit.IsEmpty && e.EditAction == DataGridEditAction.Commit &&
						    view_model.CommandsAndMethodsControl.RecentlySelectedDate != DateTime.MinValue)
							view_model.CommandsAndMethodsControl.EditPlannedTerm(control_kit).ForgetSafely();
						break;
					}
				}

				// If the edit ended because another row was clicked, every other selected kit is
				// deselected, leaving only the kit under the mouse (matched by stage id and
				// KitIndex) selected.
				if (Mouse.DirectlyOver is UIElement uiElement)
				{
					DataGridRow row = uiElement.FindParent<DataGridRow>();

					if (row is not null && row.Item is ProjectControlKit clicked_kit)
						foreach (ProjectControlKit selected_kit in view_model.Model.Kits.Where(controlKit => controlKit.IsSelected))
							if (selected_kit.Stage.Id.Equals(clicked_kit.Stage.Id) && selected_kit.KitIndex.Equals(clicked_kit.KitIndex))
							{ }
							else selected_kit.IsSelected = false;
				}

				// Runs for every column, including when nothing was saved, so edit mode and the
				// view model's wait for editing always end together.
				control_kit.IsInEditMode = false;
				view_model.CancelAwaitEditing();
			}
		}

		private void DataGrid_OnBeginningEdit(object sender, DataGridBeginningEditEventArgs e)
		{
			is_editing = true;

			if (e.Row.Item is ProjectControlKit control_kit)
			{
				switch (e.Column.DisplayIndex)
				{
					case 0:
					{
						// Clears placeholder text so the editor opens empty; CellEditEnding puts
						// it back if the user leaves the cell empty.
						if (control_kit.KitCode == "Введите шифр")
							control_kit.KitCode = string.Empty;
						break;
					}
					case 1:
					{
						if (control_kit.KitName == "Введите наименование")
							control_kit.KitName = string.Empty;
						break;
					}
					case 2:
					{
						// MinValue means no date picked yet, which the date column checks when the
						// edit ends.
						view_model.CommandsAndMethodsControl.RecentlySelectedDate = DateTime.MinValue;
						break;
					}
				}

				control_kit.IsInEditMode = true;
			}
		}

		private void Calendar_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
		{
			Mouse.Capture(null);

			// Only the first added date is kept.
			if (e.AddedItems.Count > 0 && e.AddedItems[0] is DateTime selected_date)
				view_model.CommandsAndMethodsControl.RecentlySelectedDate = selected_date;
		}

		/// <summary>
		/// Clears a previous pick's scroll state by starting at the top, steps down until the kit's
		/// row is visible or the end is reached, unchecks its stage group's toggle, makes the whole
		/// stage visible and selects the kit.
		/// </summary>
		private async Task OpenGroupOnNavigation(string kit_id)
		{
			await navigation_semaphore_slim.WaitAsync();
			try
			{
				ScrollViewer scroll_viewer = Table.FindVisualChildren<ScrollViewer>().FirstOrDefault();
				// Matched by the id's string form; rows with a null Kit never match.
				ProjectControlKit navigated_kit = view_model.Model.Kits.FirstOrDefault(kit => kit.Kit?.Id.ToString() == kit_id);

				if (navigated_kit is not null && scroll_viewer is not null)
				{
					// Starting from the top lets the downward search cover the whole list.
					scroll_viewer.ScrollToVerticalOffset(0);

					DataGridRow navigated_row = Table.FindVisualChildren<DataGridRow>()
						.FirstOrDefault(row => row.Item is ProjectControlKit kit
												  && !kit.IsEmpty
												  && kit.Kit.Id == navigated_kit.Kit.Id
												  && row.IsElementVisible(Table));
					List<GroupItem> group_items = Table.FindVisualChildren<GroupItem>().ToList();
					GroupItem selected_row_group = group_items.FirstOrDefault(item => (string)(item.DataContext as CollectionViewGroup)?.Name == navigated_kit.StageName);

					if (navigated_row is null)
					{
						// Every tenth pass awaits a millisecond, yielding to the dispatcher; after
						// ten passes (twenty LineDown calls) the counter resets and the loop goes
						// on.
						byte scroll_counter = 0;
						const byte MAX_AFTER_SCROLL = 10;

						while (navigated_row is null)
						{
							if (scroll_counter == MAX_AFTER_SCROLL)
							{
								await Task.Delay(TimeSpan.FromMilliseconds(1));
								scroll_counter = 0;
							}

							scroll_counter++;

							scroll_viewer.LineDown();
							scroll_viewer.LineDown();
							navigated_row = Table.FindVisualChildren<DataGridRow>()
								.FirstOrDefault(row => row.Item is ProjectControlKit kit
												  && !kit.IsEmpty
												  && kit.Kit.Id == navigated_kit.Kit.Id
												  && row.IsElementVisible(Table));
							// Group containers are looked up again each pass, since the visual
							// tree changes as the view scrolls.
							group_items = Table.FindVisualChildren<GroupItem>().ToList();
							selected_row_group = group_items.FirstOrDefault(item => (string)(item.DataContext as CollectionViewGroup)?.Name == navigated_kit.StageName);
							// Ends the loop at the bottom of the scroll range even if the row is
							// still not found, using the group found on the last pass.
							if (Math.Abs(scroll_viewer.ScrollableHeight - scroll_viewer.VerticalOffset) < 0.1)
								break;
						}
					}

					ToggleButton selected_group_expand_button = selected_row_group?.FindVisualChildren<ToggleButton>().FirstOrDefault();
					if (selected_group_expand_button is not null)
					{
						selected_group_expand_button.IsChecked = false;

						// Every kit of the navigated stage is made visible and passed through the
						// filter again, so the whole stage shows.
						foreach (ProjectControlKit kit in view_model.Model.Kits.Where(kit => kit.Stage.Id == navigated_kit.Stage.Id))
						{
							kit.IsVisible = true;
							view_model.Filtration.FilterKit(kit);
						}
					}

					navigated_kit.IsSelected = true;
				}
			}
			finally { navigation_semaphore_slim.Release(); }
		}
		
		private void Table_OnSelectionChanged(object sender, SelectionChangedEventArgs e) =>
			view_model.CommandsAndMethodsControl.TableSelectionChangedCommand.Execute(null);

		private void GroupToggle_OnLoaded(object sender, RoutedEventArgs e) =>
			view_model.CommandsAndMethodsControl.StageGroupLoadedCommand.Execute(sender);

		private void GroupToggle_OnChecked(object sender, RoutedEventArgs e) =>
			view_model.CommandsAndMethodsControl.StageGroupCheckedCommand.Execute(sender);

		private void GroupToggle_OnUnchecked(object sender, RoutedEventArgs e) =>
			view_model.CommandsAndMethodsControl.StageGroupUncheckedCommand.Execute(sender);

		/// <summary>
		/// Focusing an element inside the grid commits the cell being edited.
		/// </summary>
		private void UIElement_OnGotFocus(object sender, RoutedEventArgs e) =>
			Table.CommitEdit(DataGridEditingUnit.Cell, true);

		private void Table_OnLoaded(object sender, RoutedEventArgs e)
		{
			if (is_navigation_subscribed is false)
			{
				view_model.Model.event_aggregator.GetEvent<OpenStageEvent>().Subscribe(args => OpenGroupOnNavigation(args).ForgetSafely());
				is_navigation_subscribed = true;
			}
		}

		/// <summary>
		/// Scrolls down by the clicked button's height, or to the bottom if that would pass the
		/// end, then focuses the kit with the highest KitIndex in the button's stage. Example:
		/// offset 400, button height 30 and scrollable height 420 give 430 &gt; 420, so it scrolls
		/// to the bottom.
		/// </summary>
		private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
		{
			ProjectControlKit kit = null;

			ScrollViewer scroll_viewer = Table.FindVisualChildren<ScrollViewer>().FirstOrDefault();

			if (scroll_viewer is not null && sender is Button add_kit_button)
			{
				if (scroll_viewer.VerticalOffset + add_kit_button.ActualHeight > scroll_viewer.ScrollableHeight)
				{
					scroll_viewer.ScrollToBottom();
				}
				else
				{
					scroll_viewer.ScrollToVerticalOffset(scroll_viewer.VerticalOffset + add_kit_button.ActualHeight);
				}
			}

			if (sender is Button button && button.DataContext is ProjectControlKit view_kit)
				kit = view_kit;
			
			if (kit is not null)
			{
				int max = view_model.KitsCollection.Where(control_kit => control_kit.Stage.Id == kit.Stage.Id).Max(control_kit => control_kit.KitIndex);
				ProjectControlKit focus_kit = view_model.KitsCollection.FirstOrDefault(control_kit => control_kit.Stage.Id == kit.Stage.Id && control_kit.KitIndex == max);

				if (focus_kit is not null)
					FocusCell(focus_kit);
			}
		}

		/// <summary>
		/// Stops the close timer and closes the popup returned by GetPopup, then opens the popup
		/// inside the nearest MatchingUserGrid.
		/// </summary>
		private void CommentIcon_OnMouseEnter(object sender, MouseEventArgs e)
		{
			Grid matching_grid = (sender as UIElement).FindParent<Grid>("MatchingUserGrid");

			if (matching_grid is not null)
			{
				Popup matching_popup = matching_grid.FindVisualChildren<Popup>().FirstOrDefault();
				if (matching_popup is not null)
				{
					Popup last_comment_popup = FindVisualElementHelper.GetPopup();
					if (last_comment_popup is not null)
					{
						popup_interrupter.StopTimer();
						last_comment_popup.IsOpen = false;
					}

					matching_popup.IsOpen = true;
				}
			}
		}

		/// <summary>
		/// Starts the timer instead of closing at once, giving the pointer time to move onto the
		/// popup.
		/// </summary>
		private void CommentIcon_OnMouseLeave(object sender, MouseEventArgs e)
		{
			Grid matching_grid = (sender as UIElement).FindParent<Grid>("MatchingUserGrid");

			if (matching_grid is not null)
			{
				Popup matching_popup = matching_grid.FindVisualChildren<Popup>().FirstOrDefault();
				if (matching_popup is not null)
				{
					popup_interrupter.StartOrRestartTimer();
				}
			}
		}

		/// <summary>
		/// On each tick the open CommentPopup closes only when the mouse is not over it; while the
		/// mouse stays over it, the timer keeps running and checks again on the next tick.
		/// </summary>
		private void Timer_Elapsed()
		{
			List<Popup> popups = this.FindVisualChildren<Popup>().ToList();
			Popup popup = popups.FirstOrDefault(popup1 => popup1.Name == "CommentPopup" && popup1.IsOpen);

			if (popup is null)
				popup_interrupter.StopTimer();
			else if (popup.IsMouseOver is false)
			{
				popup_interrupter.StopTimer();
				popup.IsOpen = false;
			}
		}

		private void CommentPopup_OnMouseLeave(object sender, MouseEventArgs e)
		{
			popup_interrupter.StartOrRestartTimer();
		}

		/// <summary>
		/// With one row selected, the copied row is cut down to the current cell's content; copies
		/// of several rows are left unchanged.
		/// </summary>
		private void Table_OnCopyingRowClipboardContent(object sender, DataGridRowClipboardEventArgs e)
		{
			if (Table.SelectedItems.Count == 1)
			{
				DataGridClipboardCellContent selected_cell_content = e.ClipboardRowContent[Table.CurrentCell.Column.DisplayIndex];
				e.ClipboardRowContent.Clear();
				e.ClipboardRowContent.Add(selected_cell_content);
			}
		}

		private void Table_OnPreparingCellForEdit(object sender, DataGridPreparingCellForEditEventArgs e)
		{
			// When the editor still shows placeholder text, it is selected so the first keystroke
			// replaces it.
			if (e.EditingElement is TextBox box)
			{
				if (box.Text is "Введите шифр" or "Введите наименование")
					box.SelectAll();
        }
		}
		
		/// <summary>
		/// Restores the target border's saved brush and thickness, then moves the dragged kit onto
		/// the target only when neither kit is empty or obsolete.
		/// </summary>
		private void Table_OnDrop(object sender, DragEventArgs e)
		{
			if (e.OriginalSource is null)
				return;

			DataGridRow row = (e.OriginalSource as UIElement).FindParent<DataGridRow>();

			//находим border
			Border border = row.FindVisualChildren<Border>().FirstOrDefault(border => border.Name == "DGR_Border");

			if (border != null)
			{
				border.BorderBrush = border_brush;
				border.BorderThickness = new Thickness(0, 0, 0, 1);

				object data = e.Data.GetData(typeof(ProjectControlKit));
				var drop = border.DataContext as ProjectControlKit;

				if (drop is not null && data is ProjectControlKit drag)
				{
					if (!drop.IsEmpty && !drop.IsObsolete && !drag.IsEmpty && !drag.IsObsolete)
						view_model.CommandsAndMethodsControl.MoveKits(drag, drop).ForgetSafely();
				}
			}

			// Cleared so the next drag captures the brush again.
			border_brush = null;
		}

		//от этих методов меняется цвет нижнего border на карточке, на которую ведут
		private void DGR_Border_OnDragOver(object sender, DragEventArgs e)
		{
			if (sender is Border border)
			{
				// Only the first DragOver saves the brush, so later highlights do not overwrite
				// the original with the highlight color.
				if (border_brush is null)
				{
					border_brush = border.BorderBrush;
				}

				border.BorderBrush = new SolidColorBrush(Colors.DeepSkyBlue);
				border.BorderThickness = new Thickness(0, 1, 0, 1);
			}
		}

		private void DGR_Border_OnDragLeave(object sender, DragEventArgs e)
		{
			if (sender is Border border)
			{
				if (border_brush is not null)
				{
					border.BorderBrush = border_brush;
				}

				border.BorderThickness = new Thickness(0, 0, 0, 1);
			}
		}

		private void DGR_Border_OnMouseLeave(object sender, MouseEventArgs e)
        {
            // A drag starts only while the left button is held, no cell is being edited and no
            // popup is open.
            if (e.LeftButton != MouseButtonState.Pressed || is_editing)
                return;

            List<Popup> popup_list = FindVisualElementHelper.FindVisualChildren<Popup>(this).Where(popup => popup.IsOpen).ToList();
            if (popup_list.Count > 0)
                return;

            if (((Border)sender).DataContext is ProjectControlKit drag_kit)
            {
                var drag_drop_object = new DataObject(typeof(ProjectControlKit), drag_kit);
                // DoDragDrop does not return until the drag ends; Table_OnDrop handles the drop
                // itself.
                DragDrop.DoDragDrop((DependencyObject)sender, drag_drop_object, DragDropEffects.Move);
            }
        }
	}
}
