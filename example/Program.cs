/*
 * Opens a demo window of the gradient controls around a grid with two check-box role columns or,
 * given a URL argument, prints which proxy the factory picks for it and exits. Main chooses the
 * branch, CreateForm builds the window, and CreateRoleColumn builds each role column, which logs
 * every role change it reports to the console.
 */
using System;
using System.Drawing;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using Microsoft.DDSolutions.SqlReportServer;
using Microsoft.DDSolutions.UI;

namespace Microsoft.DDSolutions.Example
{
    /// <summary>
    /// Shows the controls of Microsoft.DDSolutions.UI on one form, or, given a report server URL,
    /// prints the proxy that ReportServiceFactory hands back for it.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment for the form and its controls.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            if (args.Length > 0)
            {
                // Both proxy classes derive from SoapHttpClientProtocol, so the cast lets the
                // chosen proxy's Url be printed whichever one comes back.
                SoapHttpClientProtocol reportService = (SoapHttpClientProtocol)ReportServiceFactory.CreateReportService(args[0]);
                Console.WriteLine(reportService.GetType().Name + " " + reportService.Url);
                // Returning here keeps the console path from ever starting the UI.
                return;
            }
            Application.Run(CreateForm());
        }

        static GradientForm CreateForm()
        {
            GradientForm form = new GradientForm();
            form.Text = "Security";
            form.Size = new Size(760, 480);
            form.Padding = new Padding(12);

            // Role cells hold one string of role names joined by ';'. The column's editor shows
            // those names as checked items.
            DataGridView grid = new DataGridView();
            grid.Dock = DockStyle.Fill;
            // Without the blank new-row placeholder, the grid holds exactly the three rows added
            // below.
            grid.AllowUserToAddRows = false;
            grid.Columns.Add("User", "User");
            grid.Columns.Add("Name", "Name");
            grid.Columns.Add("Domain", "Domain");
            grid.Columns.Add(CreateRoleColumn("SharePoint roles", "Admin", "Reader", "Contributor"));
            grid.Columns.Add(CreateRoleColumn("Report Server roles", "Browser", "Publisher", "Content Manager"));
            grid.Rows.Add("alice", "Alice Smith", "CONTOSO", "Admin;Reader", "Browser");
            grid.Rows.Add("bob", "Bob Jones", "CONTOSO", "Reader", "Browser;Publisher");
            grid.Rows.Add("carol", "Carol White", "FABRIKAM", "Contributor", "Content Manager");

            GradientLabel label = new GradientLabel();
            // F2 starts an edit because DataGridView's default edit mode begins editing on a
            // keystroke or F2.
            label.Text = "Select a role cell and press F2 to edit its roles.";
            label.Location = new Point(12, 12);
            label.Size = new Size(400, 24);
            label.TextAlign = ContentAlignment.MiddleLeft;
            GradientPanel panel = new GradientPanel();
            panel.Dock = DockStyle.Bottom;
            panel.Height = 60;
            panel.Controls.Add(label);

            TitlePanel footer = new TitlePanel();
            // A non-title panel draws its stripe along its top edge, so this footer is striped
            // where it meets the panel above.
            footer.IsTitle = false;
            footer.Dock = DockStyle.Bottom;
            footer.Height = 24;
            footer.Caption = "Microsoft.DDSolutions";

            // Dock is not set here. The panel is docked to the top by default.
            TitlePanel title = new TitlePanel();
            title.Caption = "User roles";
            title.CaptionFont = new Font("Tahoma", 12F, FontStyle.Bold);
            title.Height = 30;

            GradientToolStrip toolStrip = new GradientToolStrip();
            toolStrip.Items.Add("Users");
            toolStrip.Items.Add("Roles");

            // Docked controls are laid out from the last added to the first. The tool strip takes
            // the top edge above the title, the footer takes the very bottom below the panel, and
            // the grid, added first, fills what remains.
            form.Controls.Add(grid);
            form.Controls.Add(panel);
            form.Controls.Add(footer);
            form.Controls.Add(title);
            form.Controls.Add(toolStrip);
            return form;
        }

        /// <summary>
        /// Items are added in the order given, which is the order the editor lists them. Each
        /// reported role change prints its user, role, item state and tier on one line.
        /// </summary>
        static CheckBoxComboColumn CreateRoleColumn(string headerText, params string[] roles)
        {
            CheckBoxComboColumn column = new CheckBoxComboColumn();
            column.HeaderText = headerText;
            column.Width = 180;
            foreach (string role in roles)
                column.AddItem(role);
            column.AddedOrDeletedRole += delegate(object sender, AddedOrDeletedRoleEventArgs e)
            {
                Console.WriteLine(e.User + " " + e.Role + " " + e.ItemState + " " + e.Tier);
            };
            return column;
        }
    }
}
