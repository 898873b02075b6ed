using System;
using System.IO;
using VisorCartas.License;
using VisorCartas.Sources;

namespace VisorCartas.Tests
{
    /// <summary>
    /// Carpeta temporal de pruebas con la estructura de ejecución (cartas/sources/...).
    /// </summary>
    public class TestLayout : IDisposable
    {
        public string Root { get; private set; }

        public TestLayout()
        {
            Root = Path.Combine(Path.GetTempPath(), "visorcartas-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Root);
        }

        public string Dir(params string[] parts)
        {
            string dir = Path.Combine(Root, Path.Combine(parts));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public string File(string text, params string[] parts)
        {
            string file = Path.Combine(Root, Path.Combine(parts));
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            System.IO.File.WriteAllText(file, text);
            return file;
        }

        /// <summary>
        /// Copia a cartas/sources/NAME el plug-in y sus datos tal como los deja la compilación en run/.
        /// </summary>
        public string Source(string name)
        {
            string dir = Dir("cartas", "sources", name);
            string built = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "run", "cartas", "sources", name);
            foreach (string file in Directory.GetFiles(built))
            {
                System.IO.File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
            }
            return dir;
        }

        /// <summary>
        /// Gestor de licencias con la licencia que pone la prueba, tras la validación.
        /// </summary>
        public static LicenseManager Licensed(int id)
        {
            LicenseManager licenseManager = new LicenseManager();
            licenseManager.License.Id = id;
            return licenseManager;
        }

        public void Dispose()
        {
            try { Directory.Delete(Root, true); } catch (Exception) { }
        }
    }

    public class TestSource : ChartsSource
    {
    }
}
