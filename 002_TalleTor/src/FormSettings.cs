/*
 * A modal dialog that edits any object in a property grid. The grid writes committed values
 * straight into that object. OK and Cancel only report how the dialog closed, and undoing an edit
 * is left to the caller.
 */
using System.Windows.Forms;

namespace TalleTor
{
    //Диалог редактирования свойств объекта
    public class FormSettings : Form
    {
        private PropertyGrid fGrid;

        public FormSettings()
        {
            fGrid = new PropertyGrid();
            fGrid.Dock = DockStyle.Fill;
            fGrid.ToolbarVisible = false;

            Button btnOk = new Button();
            btnOk.Text = "OK";
            btnOk.DialogResult = DialogResult.OK;
            btnOk.Dock = DockStyle.Right;

            Button btnCancel = new Button();
            btnCancel.Text = "Отмена";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Dock = DockStyle.Right;

            Panel buttons = new Panel();
            buttons.Dock = DockStyle.Bottom;
            buttons.Height = 30;
            buttons.Controls.Add(btnOk);
            buttons.Controls.Add(btnCancel);

            Controls.Add(fGrid);
            Controls.Add(buttons);
            // Enter and Escape press these buttons, and each button's DialogResult closes the
            // dialog with that result.
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            Text = "Настройки";
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            Width = 360;
            Height = 260;
        }

        //Показать объект obj в диалоге, результат - как диалог закрыт
        public DialogResult Show(object obj, IWin32Window owner)
        {
            // The object is replaced on every call, so one dialog instance can edit different
            // objects in turn.
            fGrid.SelectedObject = obj;
            // Blocks until the dialog closes. ShowDialog hides the form rather than disposing it,
            // so it can be shown again.
            return ShowDialog(owner);
        }
    }
}
