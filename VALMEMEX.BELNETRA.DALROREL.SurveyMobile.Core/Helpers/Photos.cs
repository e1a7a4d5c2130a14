using System.Collections.Generic;
using System.Linq;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Helpers
{
    /// <summary>
    /// Naming of new photos, in the form the cover photo uses ({project code}_C): the project
    /// code, an underscore, the gallery's suffix and a running number.
    /// </summary>
    public static class Photos
    {
        /// <summary>
        /// The first name "{projectCode}_{suffix}{n}", counting n up from the number of documents
        /// already in the gallery plus one, that no document there has yet (case ignored).
        /// For example two documents in a question gallery of project P1 give "P1_Q3".
        /// </summary>
        public static string GeneratePhotoName(IEnumerable<Document> documents, string projectCode, string suffix)
        {
            var existing = new HashSet<string>((documents ?? Enumerable.Empty<Document>())
                .Where(d => d != null && d.Name != null)
                .Select(d => d.Name.ToUpperInvariant()));

            int number = existing.Count + 1;
            string name;
            do
            {
                name = string.Format("{0}_{1}{2}", projectCode, suffix, number);
                number++;
            }
            while (existing.Contains(name.ToUpperInvariant()));

            return name;
        }
    }
}
