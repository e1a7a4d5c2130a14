/*
 * Exposes a SQLite-net connection through a get-only property, alongside a parameterless reset
 * method.
 */
using SQLite;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    public interface IWaterSQLiteConnectionManager
    {
        SQLiteConnection Connection { get; }
        void ResetConnection();
    }
}
