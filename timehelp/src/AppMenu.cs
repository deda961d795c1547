/*
 * Shows a borderless window the size of the primary screen, split into two large buttons stacked
 * above a help label. Each button starts its own executable, whose path comes from
 * FullFileName.Get, passes it a matching argument, and then closes this menu.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

class AppMenu : Form {

    public AppMenu() {

        int width = Screen.PrimaryScreen.Bounds.Size.Width;
        int height = Screen.PrimaryScreen.Bounds.Size.Height;
        FormBorderStyle = FormBorderStyle.None;
        Width=width;
        Height=height;

        Font btnFont = new Font("Arial", 96, FontStyle.Bold);
        Font textFont = new Font("Arial", 24);

        Button buttonTimehelp = new Button();
        buttonTimehelp.Text = "Personal";
        buttonTimehelp.Font = btnFont;
        buttonTimehelp.Click += new EventHandler(ButtonTimehelpHandler);
        Controls.Add(buttonTimehelp);

        Button buttonYahrzeit = new Button();
        buttonYahrzeit.Text = "Congregation";
        buttonYahrzeit.Font = btnFont;
        buttonYahrzeit.Click += new EventHandler(ButtonYahrzeitHandler);
        Controls.Add(buttonYahrzeit);

        Label labelHelp = new Label();
        labelHelp.Text = "In the respective programs, press F1 for help, S for settings or Alt+F4 to close the program";
        labelHelp.Font = textFont;
        labelHelp.AutoSize = true;
        Controls.Add(labelHelp);

        // This is the screen height left above the label, split evenly between the buttons. For
        // example, a 1080-pixel screen with a 40-pixel label gives 1040, so each button is 520
        // tall and the label sits at y 1040.
        int lowerHeight = height - labelHelp.Height;
        buttonTimehelp.Location = new Point(0, 0);
        buttonTimehelp.Size = new Size(width, lowerHeight / 2);
        buttonYahrzeit.Location = new Point(0, lowerHeight / 2);
        buttonYahrzeit.Size = new Size(width, lowerHeight / 2);
        // Places the label flush against the right edge.
        labelHelp.Location  = new Point(Width - labelHelp.Width, lowerHeight);
    }
    private void ButtonTimehelpHandler(Object sender, EventArgs e) {
        // The menu closes only after the start call returns.
        Process.Start(FullFileName.Get("timehelp.exe"), "timehelp");
        Close();
    }
    private void ButtonYahrzeitHandler (Object sender, EventArgs e) {
        Process.Start(FullFileName.Get("yahrzeit.exe"), "yahrzeit");
        Close();
    }
}
