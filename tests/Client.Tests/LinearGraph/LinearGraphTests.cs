using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ClientLinearGraph.Export;
using ClientLinearGraph.TimeGraph;
using ClientLinearGraph.TimeGraph.Settings;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Extensions.CommonTypes.ProjectType;
using Extensions.Enums.BackEnd;
using Xunit;

namespace Client.Tests.LinearGraph
{
    public class LinearGraphTests
    {
        /// <summary>
        /// A fixed day keeps the AddDays offsets and the exported date numbers the same on every
        /// run.
        /// </summary>
        private static readonly DateTime Today = new DateTime(2024, 6, 10);

        private static CommonProject Project(string short_name, string code = "", ProjectStatuses status = ProjectStatuses.InTheWork, int gip = 1) =>
            new CommonProject(1, short_name, short_name + " полное", Today, "", new CommonProjectStatus(1, "В работе", "Проект в работе", status), null, false, "",
                false, false, false, new int[0], false, CommonProject.EPendingType.None, false, 1, code, gip, 0, "З-1", "П-1", 0);

        /// <summary>
        /// ToLookup accepts repeated ids, so FilterGIP can carry several values. A key with a null
        /// value works as a plain on/off flag.
        /// </summary>
        private static ILookup<int, object> Settings(params (SettingId id, object value)[] settings) =>
            settings.ToLookup(s => (int)s.id, s => s.value);

        [Fact]
        public void Current_and_future_filters_pass_their_projects_and_gip_and_state_filters_need_a_chosen_value()
        {
            var project = Project("А");
            var both = Settings((SettingId.FilterCurrentProjects, null), (SettingId.FilterFutureProjects, null));
            var current = Settings((SettingId.FilterCurrentProjects, null));

            // With both flags set, a project passes if it runs today (-5..+5 days) or starts later
            // with no end. A project that ended yesterday fails.
            Assert.True(TimeGraphFilter.ProjectPasses(both, project, 1, Today.AddDays(-5), Today.AddDays(5), Today));
            Assert.True(TimeGraphFilter.ProjectPasses(both, project, 1, Today.AddDays(5), null, Today));
            Assert.False(TimeGraphFilter.ProjectPasses(both, project, 1, Today.AddDays(-9), Today.AddDays(-1), Today));
            // With only the current flag set, a project starting in five days fails, while one
            // with no dates at all passes.
            Assert.False(TimeGraphFilter.ProjectPasses(current, project, 1, Today.AddDays(5), null, Today));
            Assert.True(TimeGraphFilter.ProjectPasses(current, project, 1, null, null, Today));

            // The two FilterGIP values act as alternatives: gip 3 passes and gip 1 fails. The
            // state filter also rejects the archived project.
            var gip_and_state = Settings((SettingId.FilterGIP, 2), (SettingId.FilterGIP, 3), (SettingId.FilterProjectState, (int)ProjectStatuses.InTheWork));
            Assert.True(TimeGraphFilter.ProjectPasses(gip_and_state, project, 3, null, null, Today));
            Assert.False(TimeGraphFilter.ProjectPasses(gip_and_state, project, 1, null, null, Today));
            Assert.False(TimeGraphFilter.ProjectPasses(gip_and_state, Project("Б", status: ProjectStatuses.Archive), 3, null, null, Today));
            // FilterToDate set to today rejects a project that starts tomorrow.
            Assert.False(TimeGraphFilter.ProjectPasses(Settings((SettingId.FilterToDate, Today)), project, 1, Today.AddDays(1), null, Today));
        }

        [Fact]
        public void Search_looks_in_the_short_name_and_in_the_checked_fields_only()
        {
            var project = Project("Мост", code: "ШФР-7");

            Assert.True(TimeGraphFilter.SearchMatches(Settings((SettingId.SearchValue, "мос")), project));
            // The code is searched only when CypherFilter is present. A missing SearchValue
            // matches every project.
            Assert.False(TimeGraphFilter.SearchMatches(Settings((SettingId.SearchValue, "шфр")), project));
            Assert.True(TimeGraphFilter.SearchMatches(Settings((SettingId.SearchValue, "шфр"), (SettingId.CypherFilter, null)), project));
            Assert.True(TimeGraphFilter.SearchMatches(Settings(), project));
        }

        [Fact]
        public async Task Task_manager_runs_lower_priorities_first_and_a_waiting_job_is_replaced_by_one_with_its_id()
        {
            var manager = new TaskManager();
            var order = new List<string>();
            var gate = new TaskCompletionSource<bool>();

            // The first job waits on the gate and holds the queue, so the later jobs wait and can
            // be reordered or replaced.
            var first = manager.Add(new TaskQueueItem(() => gate.Task, 1, 0));
            var build = manager.Add(new TaskQueueItem(() => { order.Add("build"); return Task.CompletedTask; }, 9, 0));
            var old_load = manager.Add(new TaskQueueItem(() => { order.Add("old"); return Task.CompletedTask; }, 8, 5));
            var new_load = manager.Add(new TaskQueueItem(() => { order.Add("new"); return Task.CompletedTask; }, 8, 5));
            // The exception reaches only this job's task. The queue goes on, and build still runs
            // afterwards.
            var failing = manager.Add(new TaskQueueItem(() => throw new InvalidOperationException(), 8, 6));
            gate.SetResult(true);

            await Task.WhenAll(first, build, old_load, new_load).ConfigureAwait(false);
            await Assert.ThrowsAsync<InvalidOperationException>(() => failing);
            // The load at priority 8 runs before the build at priority 9.
            Assert.Equal(new[] { "new", "build" }, order);
        }

        [Fact]
        public void Sheet_names_lose_forbidden_characters_and_repeats_and_blanks_get_numbers()
        {
            var names = new List<string> { "Этап", "a/b:c", "Этап", " ", new string('x', 40), "1" };

            ExcelGenerator.SheetNamesFormatter(names);

            // The list is rewritten in place. Slashes and colons become spaces, repeated names get
            // numbers, and the 40-character name is cut to 28.
            Assert.Equal(new[] { "Этап 1", "a b c", "Этап 2", "2", new string('x', 28), "1" }, names);
        }

        private static Dictionary<string, Cell> ReadSheet(string file, string sheet_name)
        {
            using var document = SpreadsheetDocument.Open(file, false);
            var sheet = document.WorkbookPart.Workbook.Descendants<Sheet>().Single(s => s.Name == sheet_name);
            // Cells are keyed by their reference, such as "G5".
            return ((WorksheetPart)document.WorkbookPart.GetPartById(sheet.Id)).Worksheet.Descendants<Cell>().ToDictionary(c => c.CellReference.Value);
        }

        [Fact]
        public void Export_writes_a_sheet_per_project_and_marks_dates_changed_since_an_earlier_file()
        {
            var directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            string earlier = Path.Combine(directory, "earlier.xlsx"), later = Path.Combine(directory, "later.xlsx");
            IList<(string, IList<GraphRow>)> Sheets(DateTime kit_end) => new List<(string, IList<GraphRow>)>
            {
                ("Мост", new List<GraphRow>
                {
                    new GraphRow("Проект", "Мост", null, null, "Иванов И. И.", Today, Today.AddDays(30)),
                    new GraphRow("Комплект", "Мост", "П", "КЖ", "Иванов И. И.", Today, kit_end)
                })
            };

            // The first file is compared with nothing. The second is compared with it, and its kit
            // end moves from +10 to +12 days.
            Graph.Write(earlier, Sheets(Today.AddDays(10)), "");
            Graph.Write(later, Sheets(Today.AddDays(12)), earlier);

            var cells = ReadSheet(later, "Мост");
            Assert.Equal("Дата начала графика", cells["B1"].CellValue.Text);
            Assert.Equal("Тип", cells["A3"].CellValue.Text);
            Assert.Equal(new[] { "Проект", "Мост", "Иванов И. И." }, new[] { "A4", "B4", "E4" }.Select(r => cells[r].CellValue.Text));
            Assert.Equal(new[] { "Комплект", "П", "КЖ" }, new[] { "A5", "C5", "D5" }.Select(r => cells[r].CellValue.Text));
            // The date is a formula holding the whole OLE Automation day number: 2024-06-22 gives
            // "45465".
            Assert.Equal(Today.AddDays(12).ToOADate().ToString("0"), cells["G5"].CellFormula.Text);
            // Only G5, whose date changed since the earlier file, gets style 47. In the earlier
            // file the same cell has the plain style 40.
            Assert.Equal(new uint[] { 40, 40, 40, 47 }, new[] { "F4", "G4", "F5", "G5" }.Select(r => cells[r].StyleIndex.Value));
            Assert.Equal(40u, ReadSheet(earlier, "Мост")["G5"].StyleIndex.Value);
        }
    }
}
