/*
 * Lazily yields the filter ids needed by whatever an assigned popup id points to. That is a popup
 * profile if one has this id, or else a stat page found inside any stored popup profile. The
 * caller's importedFiltersIds set records the visited profile and page ids and is passed down to
 * the nested GetFiltersToImport calls. Because this is an iterator, nothing runs until the result
 * is enumerated.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    public class FiltersToImportHelper
    {
        public static IEnumerable<int> GetFiltersToImportFromAssignedPopup(int assignedPopupId,
            HashSet<int> importedFiltersIds)
        {
            // Id 0 means nothing is assigned, so the sequence is empty.
            if (assignedPopupId != 0)
            {
                PopupProfile popupProfile = assignedPopupId.GetEntity<PopupProfile>();

                if (popupProfile != null)
                {
                    importedFiltersIds.Add(assignedPopupId);

                    foreach (int idFilter in popupProfile.Popup.GetFiltersToImport(importedFiltersIds))
                        yield return idFilter;
                }
                else
                {
                    // An id that matches no profile falls back to a search of every stat page in
                    // all loaded popup profiles, skipping profiles with a null Popup.
                    StatPage statPage =
                        Workflow.Get<Repository<PopupProfile>>()
                                .ListObjects.SelectMany(x => x.Popup?.StatPages ?? Enumerable.Empty<StatPage>())
                                .FirstOrDefault(x => x.Id == assignedPopupId);

                    // The set check stops the same stat page from being walked twice.
                    if (statPage != null && !importedFiltersIds.Contains(statPage.Id))
                    {
                        importedFiltersIds.Add(statPage.Id);

                        foreach (StatPageItem item in statPage.StatPageItems)
                        {
                            foreach (int idFilter in item.GetFiltersToImport(importedFiltersIds))
                                yield return idFilter;
                        }
                    }
                }
            }
        }
    }
}
