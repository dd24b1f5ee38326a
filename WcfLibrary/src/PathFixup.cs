/*
 * Resolves an executable under a folder relative to the given assembly's directory: an assembly in
 * C:\app with folder "helpers" and "h.exe" gives C:\app\helpers\h.exe.
 */
using System.IO;
using System.Reflection;

namespace WcfLibrary {
    public static class PathFixup {
        public static FileSystemInfo RelativeToExecutingAssembly(
                    Assembly assembly,
                    string relativeFolder,
                    string executable) {
            var home = Path.GetDirectoryName(assembly.Location);
            var partial = Path.Combine(relativeFolder, executable);
            return new FileInfo(Path.Combine(home, partial));
        }
    }
}
