using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ClientExtensions.Contracts;
using ClientExtensions.Contracts.Logic;
using ClientLogic.PublicLogic;
using ClientLogic.PublicLogic.FileManager;
using ClientLogic.PublicLogic.Navigation;
using ClientLogic.PublicLogic.Settings;
using ClientLogic.PublicLogic.UtilHelpers;
using CoreLogicC;
using Extensions.CommonTypes.LicenseType;
using Extensions.Enums.FrontEnd;
using Extensions.LocalSettingsModels;
using Prism.Regions;
using Xunit;

namespace Client.Tests.ClientLogic
{
    /// <summary>
    /// Settings stores for tests, each bound to a user id no other test uses.
    /// </summary>
    internal static class SettingsStore
    {
        /// <summary>
        /// The start value is masked to 20 bits, so it stays within 0..1048575. Runs that start at
        /// different times rarely reuse ids.
        /// </summary>
        private static int last_user_id = Environment.TickCount & 0xFFFFF;

        // The settings file (opened once per run) lies in a folder of the run's own, so runs add no
        // collections to the file in the user's ApplicationData, which would fill its header.
        static SettingsStore() =>
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "client-tests-" + Guid.NewGuid().ToString("N")));

        /// <summary>
        /// Called before any LocalSettingsLogic is built, both here and in the tests that build one
        /// directly.
        /// </summary>
        public static void SetServer() => CoreLogicFactory.Instance.SystemLogic.SetCurrentServer(new CommonServerInfo { Name = "ClientLogicTests" });

        /// <summary>The client's own settings store, for a user of its own so tests don't share state.</summary>
        public static LocalSettingsLogic ForNewUser()
        {
            SetServer();
            var store = new LocalSettingsLogic();
            // Interlocked keeps ids unique when tests run in parallel.
            store.SetUserId(System.Threading.Interlocked.Increment(ref last_user_id));
            return store;
        }
    }

    public class ClientLogicRulesTests
    {
        private sealed class Item : IPinnable
        {
            public Item(int id) => IdItemInfo = id;
            public int IdItemInfo { get; }
            public bool IsFavorite { get; set; }
        }

        [Fact]
        public void Selected_item_is_active_only_while_its_page_is_the_current_one()
        {
            var info = new NavigationInfoLogic();
            // An item selected for a page that is not the current one is not active.
            info.SetSelectedItemInMainPage(MainPageName.Channels, 5);
            Assert.False(info.IsActiveItem(MainPageName.Channels, 5));

            info.SetMainPageName(MainPageName.Channels);
            Assert.True(info.IsActiveItem(MainPageName.Channels, 5));
            Assert.False(info.IsActiveItem(MainPageName.Channels, 6));

            info.SetMainPageName(MainPageName.Privates);
            Assert.False(info.IsActiveItem(MainPageName.Privates, 5));
        }

        [Fact]
        public void List_width_outside_100_to_600_is_stored_as_350()
        {
            var channels = new ChannelsSettingsLogic(SettingsStore.ForNewUser());
            // 700 is outside 100..600 and is stored as 350. A width of 0 throws instead of being
            // replaced.
            channels.SaveChannelsListWidth(700);
            Assert.Equal(350, channels.GetChannelsListWidth());
            channels.SaveChannelsListWidth(250);
            Assert.Equal(250, channels.GetChannelsListWidth());
            Assert.Throws<ArgumentOutOfRangeException>(() => channels.SaveChannelsListWidth(0));
        }

        [Fact]
        public void Pins_stored_while_pinning_give_the_same_order_on_the_next_load()
        {
            var store = SettingsStore.ForNewUser();
            var pin_helper = new PinHelper(store);
            var items = new ObservableCollection<Item> { new Item(1), new Item(2), new Item(3) };

            // The first pin reorders the list, so items[2] is a different item on the second call.
            // Two favorites come out, not one pin undone.
            pin_helper.PinFavoriteItem<Item, ChannelsSettingsV3>(items[2], items);
            pin_helper.PinFavoriteItem<Item, ChannelsSettingsV3>(items[2], items);
            Assert.Equal(new[] { 2, 3, 1 }, items.Select(i => i.IdItemInfo));

            var reloaded = new ObservableCollection<Item> { new Item(1), new Item(2), new Item(3) };
            pin_helper.SetPinsToItemsOnLoad<Item, ChannelsSettingsV3>(reloaded);
            Assert.Equal(new[] { 2, 3, 1 }, reloaded.Select(i => i.IdItemInfo));
            Assert.Equal(new[] { true, true, false }, reloaded.Select(i => i.IsFavorite));
            // The first free index equals the number of pinned items.
            Assert.Equal(2, pin_helper.GetFirstFreeIndex(reloaded));
        }

        [Fact]
        public void Unpinned_item_goes_right_after_the_remaining_pins()
        {
            var pin_helper = new PinHelper(SettingsStore.ForNewUser());
            var items = new ObservableCollection<Item> { new Item(1), new Item(2), new Item(3), new Item(4) };

            pin_helper.PinFavoriteItem<Item, ChannelsSettingsV3>(items[0], items);
            pin_helper.PinFavoriteItem<Item, ChannelsSettingsV3>(items[1], items);
            // items[0] is now the item pinned last. Unpinning it puts it right after the one
            // remaining pin.
            pin_helper.PinFavoriteItem<Item, ChannelsSettingsV3>(items[0], items);
            Assert.Equal(new[] { 1, 2, 3, 4 }, items.Select(i => i.IdItemInfo));
        }

        [Fact]
        public void Only_the_chosen_file_manager_panel_is_active()
        {
            var client_logic = new FileManagerClientLogic();
            var changes = new List<string>();
            client_logic.OnActivePanelChanged += (sender, name) => changes.Add(name);
            client_logic.AddPanel("First", new RegionManager());
            client_logic.AddPanel("Second", new RegionManager());

            client_logic.SetActivePanel("Second");
            client_logic.SetActivePanel("First");
            // Choosing the panel that is already active raises no second event. An unknown name
            // changes nothing.
            client_logic.SetActivePanel("First");
            client_logic.SetActivePanel("Missing");

            Assert.Same(client_logic.Panels["First"], client_logic.ActivePanel);
            Assert.True(client_logic.Panels["First"].IsActive);
            Assert.False(client_logic.Panels["Second"].IsActive);
            Assert.Equal(new[] { "Second", "First" }, changes);
        }
    }

    /// <summary>
    /// The client's settings file is opened once per run (CoreLogicFactory.Instance.DBSettings), in
    /// SettingsStore's folder; the tests that move ApplicationData elsewhere share this
    /// collection and never reach that instance.
    /// </summary>
    [Collection("DBSettings")]
    public class SettingsStoreTests
    {
        [Fact]
        public async Task Drafts_are_kept_encrypted_and_come_back_without_trailing_line_breaks()
        {
            var store = SettingsStore.ForNewUser();
            var channels = new ChannelsSettingsLogic(store);
            var privates = new PrivatesSettingsLogic(store);

            await channels.SaveMessageToDraftAsync(3, "привет\r\n");
            await privates.SaveMessageToDraftAsync(3, "hi\n");

            // The stored draft does not hold the plain text.
            Assert.DoesNotContain("привет", store.GetState<ChannelsSettingsV3>(typeof(ChannelsSettingsV3)).MessageDrafts[3]);
            Assert.Equal("привет", await channels.GetMessageDraftAsync(3));
            Assert.Equal("hi", await privates.GetMessageDraftAsync(3));
            Assert.Equal(string.Empty, await channels.GetMessageDraftAsync(4));

            // Closing a private clears only its own draft. The channel draft with the same id 3
            // stays.
            privates.OnClosePrivate(3);
            Assert.Equal(string.Empty, await privates.GetMessageDraftAsync(3));
            Assert.Equal("привет", await channels.GetMessageDraftAsync(3));
        }

        [Fact]
        public void Settings_need_a_user_and_each_user_reads_the_last_state_saved()
        {
            SettingsStore.SetServer();
            var settings = new LocalSettingsLogic();
            var other_user = new LocalSettingsLogic();
            // Reading state before any SetUserId throws.
            Assert.Throws<InvalidOperationException>(() => settings.GetState<ChannelsSettingsV3>(typeof(ChannelsSettingsV3)));
            settings.SetUserId(7);
            // The last SetUserId call is the one in effect.
            settings.SetUserId(8);
            other_user.SetUserId(8);

            var state = settings.GetState<ChannelsSettingsV3>(typeof(ChannelsSettingsV3));
            state.MessageDrafts = new Dictionary<int, string> { { 1, "a" } };
            settings.SaveState(state);
            // The state is read again before the second change, so the assert checks that a later
            // save replaces an earlier one.
            state = settings.GetState<ChannelsSettingsV3>(typeof(ChannelsSettingsV3));
            state.MessageDrafts[1] = "b";
            settings.SaveState(state);

            Assert.Equal("b", settings.GetState<ChannelsSettingsV3>(typeof(ChannelsSettingsV3)).MessageDrafts[1]);
            Assert.Null(other_user.GetState<ChannelsSettingsV3>(typeof(ChannelsSettingsV3)).MessageDrafts);
        }
    }
}
