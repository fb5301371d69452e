using System.IO;
using System.Linq;

namespace ZenreVex.Common
{
    public static class SavingByNameIdService
    {
        /// <summary>
        /// "name_id.extension", with the characters a file name may not hold replaced by '_'; the
        /// id keeps entities of the same name apart.
        /// </summary>
        public static string GetFileName(string name, int id, string extension)
        {
            var invalid = Path.GetInvalidFileNameChars();
            var safeName = new string(name.Select(c => invalid.Contains(c) ? '_' : c).ToArray());
            return safeName + "_" + id + extension;
        }
    }
}
