// The obfuscated program's start-up hook and hidden-string accessor: the hook does nothing here, and a
// hidden string is its key with "s" in front ("s8"); nothing is decoded.
namespace pql9m0QjwZLFGcxdPO {
    internal static class BfYM97lGYstyhEExpw {
        internal static void QX2hgJrzIfjlZ() {
        }
    }
}

namespace avb6JenocwXNkc8KXS {
    internal static class JU8sgoaIQNFKfFSWQC {
        internal static string JF3svsjAl(int key) {
            return "s" + key;
        }
    }
}
