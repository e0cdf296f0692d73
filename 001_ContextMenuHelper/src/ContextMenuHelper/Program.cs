/*
 * Runs the context-menu installer and returns its result as the exit code.
 */
namespace ContextMenuHelper {
    internal static class Program {
        private static int Main() {
            return ContextMenuSetup.ContextMenuInstaller.RunInstaller();
        }
    }
}
