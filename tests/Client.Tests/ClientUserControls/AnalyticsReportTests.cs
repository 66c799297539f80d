/*
 * Tests the Word generator for bonus orders and the note element of the month tab. The generator
 * tests write a .docx to a unique temp path, reopen it with the OpenXML SDK to check texts, table
 * rows and paragraph properties, and delete the file in finally. The note test replaces the server
 * logic with a RealProxy that records each EditProjectNoteAsync text and answers with a finished
 * task.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading.Tasks;
using ClientUserControls.ViewModels.Analytics.CommonItems;
using ClientUserControls.ViewModels.Analytics.ProfilesSummaryTableTab.Reports;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Extensions.CommonTypes.Analytics;
using Extensions.Interfaces.Logic.MainServer;
using Xunit;

namespace Client.Tests.ClientUserControls
{
    public class AnalyticsReportTests
    {
        [Fact]
        public void Bonus_order_lists_the_employees_with_their_bonus()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".docx");
            // The bonuses come from BonusEmployee.MonthBonuses, so rows 1 and 2 must show its
            // first two entries; the test expects 14000 and 13500.
            var employees = new List<BonusEmployee>
            {
                new BonusEmployee { Position = 1, FullName = "Иванов Иван Иванович", PersonnelNumber = "0042", Contribution = 12.5, Bonus = BonusEmployee.MonthBonuses[0] },
                new BonusEmployee { Position = 2, FullName = "Петров Пётр Петрович", PersonnelNumber = "0043", Contribution = 10, Bonus = BonusEmployee.MonthBonuses[1] }
            };
            try
            {
                // Month index 1 goes with the name of the second month; the body must then hold
                // that month in two lowercase forms.
                new BonusOrderGenerator().GenerateBonusOrder(path, employees, new DateTime(2024, 3, 5), 1, "Февраль", 2024);

                using var document = WordprocessingDocument.Open(path, false);
                Body body = document.MainDocumentPart.Document.Body;
                string text = body.InnerText;
                Assert.Contains("феврале", text);
                Assert.Contains("февраль", text);
                TableRow[] rows = body.Descendants<Table>().Single().Elements<TableRow>().ToArray();
                // One header row plus one row per employee: 1 + 2 = 3.
                Assert.Equal(3, rows.Length);
                Assert.Contains("Иванов Иван Иванович", rows[1].InnerText);
                Assert.Contains("0042", rows[1].InnerText);
                // The amounts are formatted with N0 in the current culture, so the expected digit
                // grouping matches the machine the test runs on.
                Assert.Contains(14000.ToString("N0"), rows[1].InnerText);
                Assert.Contains(13500.ToString("N0"), rows[2].InnerText);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void Bonus_order_rejects_a_month_index_out_of_range()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".docx");
            try
            {
                // Index 11 stands for the last month in the next test, so 12 lies past the end and
                // the generator is expected to throw IndexOutOfRangeException.
                Assert.Throws<IndexOutOfRangeException>(() => new BonusOrderGenerator()
                    .GenerateBonusOrder(path, new List<BonusEmployee>(), DateTime.Today, 12, "декабрь", 2024));
            }
            finally
            {
                // The file may never have been created; File.Delete does not throw for a missing
                // file.
                File.Delete(path);
            }
        }

        [Fact]
        public void Bonus_order_names_the_bonus_year_and_right_aligns_its_signature_with_its_properties_first()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".docx");
            try
            {
                // Dated in January for December: the numbered item names the bonus year, as the title does.
                new BonusOrderGenerator().GenerateBonusOrder(path, new List<BonusEmployee>(), new DateTime(2025, 1, 10), 11, "Декабрь", 2024);

                using var document = WordprocessingDocument.Open(path, false);
                Assert.Contains("по итогам работы в декабре 2024 года", document.MainDocumentPart.Document.Body.InnerText);
                Paragraph signature = document.MainDocumentPart.Document.Body.Elements<Paragraph>()
                    .Single(paragraph => paragraph.InnerText.Contains("Генеральный директор"));
                // FirstChild must be the ParagraphProperties, because the schema puts paragraph
                // properties before any run.
                var properties = Assert.IsType<ParagraphProperties>(signature.FirstChild);
                Assert.Equal(JustificationValues.Right, properties.Justification.Val.Value);
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>The month tab's server logic: it takes every note edit and keeps the texts sent.</summary>
        private sealed class NotesServer : RealProxy
        {
            /// <summary>
            /// Texts are appended in call order, so the assertion also checks the order of the
            /// edits.
            /// </summary>
            public readonly List<string> Edits = new List<string>();

            public NotesServer() : base(typeof(IProjectStageByMonthLogic)) { }

            /// <summary>
            /// Every call on the transparent proxy arrives here as a message; any method other than
            /// EditProjectNoteAsync throws, so the note element must call nothing else.
            /// </summary>
            public override IMessage Invoke(IMessage message)
            {
                var call = (IMethodCallMessage)message;
                if (call.MethodName != nameof(IProjectStageByMonthLogic.EditProjectNoteAsync)) throw new NotSupportedException(call.MethodName);
                // The second argument of the call is taken as the note text.
                Edits.Add((string)call.Args[1]);
                // Returning Task.CompletedTask with no out arguments lets the awaited call finish
                // at once.
                return new ReturnMessage(Task.CompletedTask, null, 0, call.LogicalCallContext, call);
            }
        }

        [Fact]
        public async Task A_note_edited_and_then_edited_back_sends_both_texts()
        {
            var server = new NotesServer();
            var note = new NoteElement(new CommonProjectNote(1, 2, 3, "Сдать до пятницы", DateTime.Now), server.GetTransparentProxy()) { CanUserWorkWithNote = true };

            note.Note = "Сдать до среды";
            await note.EditNoteCommand.ExecuteAsync();
            // Going back to the original text must still send an edit; this would fail if the
            // element compared the note with the text it was created with.
            note.Note = "Сдать до пятницы";
            await note.EditNoteCommand.ExecuteAsync();

            Assert.Equal(new[] { "Сдать до среды", "Сдать до пятницы" }, server.Edits);
        }
    }
}
