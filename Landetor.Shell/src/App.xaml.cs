using System.Windows;

namespace Landetor.Shell
{
    /// <summary>
    /// The program's start: runs the bootstrapper, which builds the container, the shell window and
    /// the modules.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            new Bootstrapper().Run();
        }
    }
}
