/*
 * Runs an AppMenu window in the Windows Forms message loop.
 */
using System;
using System.Windows.Forms;

class AppMenuMain {
    [STAThread]
    static void Main() {
        Application.Run(new AppMenu());
    }
}
