/*
 * Told the game type and profile id after a profile or game type switch.
 */
using ZenreVex.Model;

namespace ZenreVex.Common
{
    public interface ISwitchProfileDialogObserver
    {
        void OnProfileSwitched(GameTypeOption gameType, int profileId);

        void OnGameTypeSwitched(GameTypeOption gameType, int profileId);
    }
}
