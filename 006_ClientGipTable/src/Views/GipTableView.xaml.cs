/*
 * Code-behind for the main table view. On the first left press over the grid, it removes the
 * column headers' own double-click handler from their resize grips. It copies mouse hover over a
 * cell onto the milestone item. It also keeps each milestone group's expanded state in the model's
 * settings dictionary, keyed by the CreatedGroup Id of the group's first milestone. The Expanded
 * and Collapsed handlers write that entry and save settings when it changes, and the Loaded
 * handler reads it back.
 */
namespace ClientGipTable.Views {
    using ClientExtensions.Helpers;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using ClientUserControls.ViewModels.CommonItem;
    using ClientGipTable.ViewModels;
    using ClientUserControls.Controls;
    using Extensions.AbstractClasses;

    /// <summary>
    /// Логика взаимодействия для GipTableView.xaml
    /// </summary>
    public partial class GipTableView : UserControl {
        /// <summary>
        /// Once true, later presses skip the header walk; headers created afterwards keep their
        /// handler.
        /// </summary>
        bool thumbs_disabled = false;


        public GipTableView() {
            InitializeComponent();
        }


        private void DataGrid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            if(!this.thumbs_disabled) {
                this.DisableThumbsDoubleClick();
                this.thumbs_disabled = true;
            }
        }


        /// <summary>
        /// Binds the header's non-public OnGripperDoubleClicked to that header and removes it from
        /// every Thumb's MouseDoubleClick event; if the method is not found, nothing changes.
        /// </summary>
        void DisableThumbsDoubleClick() {
            var methods = typeof(DataGridColumnHeader).GetMethods(BindingFlags.NonPublic | BindingFlags.Instance);
            var method = methods.FirstOrDefault(mi => mi.Name == "OnGripperDoubleClicked");

            var headers = this.DataGrid.FindVisualChildren<DataGridColumnHeader>().ToList();

            foreach(var header in headers) {
                List<Thumb> thumbs = header.FindVisualChildren<Thumb>().ToList();

                foreach(var thumb in thumbs) {
                    if(method != null) {
                        Delegate handler = Delegate.CreateDelegate(typeof(MouseButtonEventHandler), header, method);
                        thumb.RemoveHandler(Control.MouseDoubleClickEvent, handler);
                    }
                }
            }
        }


        void UIElement_OnMouseEnter(object sender, MouseEventArgs e) {
            // Only a Grid whose DataContext is a GipTableMilestone is affected; the leave handler
            // below sets the flag back to false.
            if(sender is Grid grid && grid.DataContext is GipTableMilestone item) {
                item.IsMouseOverCell = true;
            }
        }


        void UIElement_OnMouseLeave(object sender, MouseEventArgs e) {
            if(sender is Grid grid && grid.DataContext is GipTableMilestone item) {
                item.IsMouseOverCell = false;
            }
        }


		void GroupExpander_OnExpanded(object sender, RoutedEventArgs e) {
            if(this.DataContext is GipTableViewModel viewModel && sender is ExpanderEx expander &&
                expander.DataContext is System.Windows.Data.CollectionViewGroup group &&
                group.Items[0] is GipTableMilestone milestone) {
                // Example: stored false, then expand gives remove, add true, save; stored true
                // returns without saving.
                if(viewModel.Model.gip_table_settings.MilestoneExpandedStates.ContainsKey(milestone.Group.CreatedGroup.Id)) {

					// ContainsKey just succeeded, so this is the real entry, not a default pair.
					var cur_state_of_expander = viewModel.Model.gip_table_settings.MilestoneExpandedStates.FirstOrDefault(pair => pair.Key == milestone.Group.CreatedGroup.Id);

					if(cur_state_of_expander.Value) {
                        //ничего не изменилось!
                        return;
                    }
                    else {
						// Removing and adding replaces the stored value with true.
						viewModel.Model.gip_table_settings.MilestoneExpandedStates.Remove(cur_state_of_expander.Key);
						viewModel.Model.gip_table_settings.MilestoneExpandedStates.Add(cur_state_of_expander.Key, true);
						viewModel.Model.SaveSettings(); //сохраняем устаканившиеся данные заново
					}
                }
                else {
                    viewModel.Model.gip_table_settings.MilestoneExpandedStates.Add(milestone.Group.CreatedGroup.Id, true);
                    viewModel.Model.SaveSettings(); //сохраняем устаканившиеся данные заново
				}
			}
		}


		/// <summary>
		/// Same as the expanded handler but stores false, and it checks that the group has an item
		/// before reading the first one.
		/// </summary>
		void GroupExpander_OnCollapsed(object sender, RoutedEventArgs e) {
			if (this.DataContext is GipTableViewModel viewModel && sender is ExpanderEx expander &&
				expander.DataContext is System.Windows.Data.CollectionViewGroup group && group.Items.Count > 0 &&
				group.Items[0] is GipTableMilestone milestone) {
				if (viewModel.Model.gip_table_settings.MilestoneExpandedStates.ContainsKey(milestone.Group.CreatedGroup.Id)) {

					var cur_state_of_expander = viewModel.Model.gip_table_settings.MilestoneExpandedStates.FirstOrDefault(pair => pair.Key == milestone.Group.CreatedGroup.Id);

					if (!cur_state_of_expander.Value) {
						//ничего не изменилось!
						return;
					} else {
						viewModel.Model.gip_table_settings.MilestoneExpandedStates.Remove(cur_state_of_expander.Key);
						viewModel.Model.gip_table_settings.MilestoneExpandedStates.Add(cur_state_of_expander.Key, false);
						viewModel.Model.SaveSettings(); //сохраняем устаканившиеся данные заново
					}
				} else {
					viewModel.Model.gip_table_settings.MilestoneExpandedStates.Add(milestone.Group.CreatedGroup.Id, false);
					viewModel.Model.SaveSettings(); //сохраняем устаканившиеся данные заново
				}
			}
		}


		void GroupExpander_OnLoaded(object sender, RoutedEventArgs e) {
            if(this.DataContext is GipTableViewModel viewModel && sender is ExpanderEx expander &&
                expander.DataContext is System.Windows.Data.CollectionViewGroup group &&
                group.Items[0] is GipTableMilestone milestone) {
                
                // With no entry for the id, FirstOrDefault returns a default pair whose Value is
                // false, so a group with no saved state starts collapsed.
                milestone.Group.IsExpanded = viewModel.Model.gip_table_settings.MilestoneExpandedStates.FirstOrDefault(pair => pair.Key == milestone.Group.CreatedGroup.Id).Value;
			}
        }
    }
}
