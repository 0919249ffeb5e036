using UnityEngine;
using System.IO;
using System.IO.Compression;

/// <summary>
/// Copies the files under assets/ of the application package (Application.dataPath, a zip as on
/// Android) into Application.persistentDataPath, where Tracker opens its configuration.
/// </summary>
public class JarUnzipper : MonoBehaviour {

    public void Unzip() {

        using (ZipArchive jar = ZipFile.OpenRead(Application.dataPath))
        {
            foreach (ZipArchiveEntry entry in jar.Entries)
            {
                if (!entry.FullName.StartsWith("assets/") || entry.Name == string.Empty)
                {
                    continue;
                }
                string path = Path.Combine(Application.persistentDataPath, entry.FullName.Substring("assets/".Length));
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                entry.ExtractToFile(path, true);
            }
        }
    }
}
