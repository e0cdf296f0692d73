// The program's start-up hook and hidden-string accessor: the hook does nothing here, and a
// hidden string is its key with "s" in front ("s8"); nothing is decoded.
namespace StartupHooks {
    internal static class StartupHook {
        internal static void Run() {
        }
    }
}

namespace HiddenText {
    internal static class HiddenStrings {
        internal static string Get(int key) {
            return "s" + key;
        }
    }
}
