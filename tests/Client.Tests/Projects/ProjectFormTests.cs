using System;
using ClientProjects.CommonItems;
using Xunit;

namespace Client.Tests.Projects
{
    public class ProjectFormTests
    {
        [Fact]
        public void New_project_form_needs_names_code_and_whole_hours()
        {
            var form = new ValidableProjectElementForCreation();
            // A new form has no names, code or hours yet, so it starts with errors.
            Assert.True(form.IsHasError);

            form.ShortName = "П-1";
            form.FullName = "Проект 1";
            form.ProjectCode = "12-34-";
            form.ManHours = "120";
            Assert.False(form.IsHasError);

            // Hours must be digits only; a unit suffix is an error, and so is the eleven-digit
            // value below.
            form.ManHours = "120ч";
            Assert.True(form.IsHasError);
            form.ManHours = "99999999999";
            Assert.True(form.IsHasError);
            form.ManHours = "0";
            form.ProjectCode = "12/34";
            Assert.True(form.IsHasError);
            // The error is recorded against the code field itself.
            Assert.NotEmpty(form.GetErrors(nameof(form.ProjectCode)));
        }

        [Fact]
        public void Stage_starts_after_project_creation_and_ends_after_its_start()
        {
            // The project was created at 15:00 on 10 March. With no start date set, the stage has
            // an error.
            var stage = new ValidableStageElement(null, new DateTime(2024, 3, 10, 15, 0, 0), 1) { StageName = "Стадия П" };
            Assert.True(stage.IsHasError);

            // Midnight on 10 March passes even though it is before 15:00, so only the day is
            // compared.
            stage.StartDate = new DateTime(2024, 3, 10);
            Assert.False(stage.IsHasError);
            stage.StartDate = new DateTime(2024, 3, 9);
            Assert.True(stage.IsHasError);

            stage.StartDate = new DateTime(2024, 4, 1);
            stage.EndDate = new DateTime(2024, 5, 1);
            Assert.False(stage.IsHasError);
            // Moving the start past the end flags the end, which was valid before.
            stage.StartDate = new DateTime(2024, 6, 1);
            Assert.NotEmpty(stage.GetErrors(nameof(stage.EndDate)));
        }
    }
}
