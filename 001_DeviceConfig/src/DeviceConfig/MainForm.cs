/*
 * Builds the configurator window. Picking a device in the list puts the matching object from a
 * parallel array into the property grid. Picking a link type replaces the port wrapper. The write
 * button sends the selected device's encoded packet through that wrapper at the device's own
 * speed. The list positions must stay aligned with the devices array, and the link position with
 * the index passed to PortWrapper.
 */
using System;
using System.Windows.Forms;

namespace DeviceConfig
{
    /// <summary>
    /// The main window: a list of devices, the chosen one's settings in a grid, the link and a
    /// button that writes the device.
    /// </summary>
    class MainForm : Form
    {
        /// <summary>
        /// The array is made once and the grid edits these same instances, so each device keeps its
        /// edited settings while the window lives.
        /// </summary>
        private readonly IDevice[] devices = { new USI(), new USIv01(), new DVT(), new RL_IMP() };
        private readonly ListBox deviceList = new ListBox();
        private readonly PropertyGrid grid = new PropertyGrid();
        private readonly ComboBox linkList = new ComboBox();
        private PortWrapper port;

        public MainForm()
        {
            Text = "Конфигуратор устройств";
            Width = 700;
            Height = 560;

            deviceList.Dock = DockStyle.Left;
            deviceList.Width = 150;
            deviceList.Items.AddRange(new object[] { "УСИ", "УСИ v01", "ДВТ", "РЛ-ИМП" });
            deviceList.SelectedIndexChanged += (s, e) => grid.SelectedObject = devices[deviceList.SelectedIndex];

            grid.Dock = DockStyle.Fill;
            // A new sensor type offers another set of thresholds.
            grid.PropertyValueChanged += (s, e) => grid.Refresh();

            linkList.DropDownStyle = ComboBoxStyle.DropDownList;
            linkList.Width = 200;
            linkList.Items.AddRange(new object[] { "Последовательный порт", "Сеть" });
            // The settings and write buttons use port, which exists only after a link has been
            // selected.
            linkList.SelectedIndexChanged += (s, e) => port = new PortWrapper(linkList.SelectedIndex, this);

            var settingsButton = new Button { Text = "Настройки связи", AutoSize = true };
            settingsButton.Click += (s, e) => port.PortSettings();
            var writeButton = new Button { Text = "Записать", AutoSize = true };
            writeButton.Click += (s, e) => WriteDevice();

            var bottom = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34 };
            bottom.Controls.Add(new Label { Text = "Связь:", AutoSize = true, Anchor = AnchorStyles.Left });
            bottom.Controls.Add(linkList);
            bottom.Controls.Add(settingsButton);
            bottom.Controls.Add(writeButton);

            Controls.Add(grid);
            Controls.Add(deviceList);
            Controls.Add(bottom);

            // Setting both indexes here fires their handlers, so port and the grid's object are
            // set before the window shows and any button can be clicked.
            linkList.SelectedIndex = 0;
            deviceList.SelectedIndex = 0;
        }

        private void WriteDevice()
        {
            IDevice device = devices[deviceList.SelectedIndex];
            // Any exception from setting the speed or sending is shown in an error box titled with
            // the window's caption instead of propagating.
            try
            {
                port.BaudRate = device.comSpeed;
                port.DataSend(device.PacketEncode());
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
