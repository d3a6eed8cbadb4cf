using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using TalleTor;

namespace DeviceConfig.Tests
{
    // Drives the program's windows as a user would.
    static class Ui
    {
        public static IEnumerable<Control> All(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control inner in All(c)) yield return inner;
            }
        }

        // Answers the next settings dialog: sets the named fields of the object in its grid, then
        // presses the button.
        public static void Answer(DialogResult button, params object[] namesAndValues)
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                FormSettings form = Application.OpenForms.OfType<FormSettings>().FirstOrDefault(f => f.Visible);
                if (form == null) return;
                timer.Dispose();
                object edited = All(form).OfType<PropertyGrid>().Single().SelectedObject;
                for (int i = 0; i < namesAndValues.Length; i += 2)
                    TypeDescriptor.GetProperties(edited)[(string)namesAndValues[i]].SetValue(edited, namesAndValues[i + 1]);
                All(form).OfType<Button>().Single(b => b.DialogResult == button).PerformClick();
            };
            timer.Start();
        }
    }
}
