using SQLite;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    //<seealso cref="VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories.IWaterSQLiteConnectionManager" />
    public class WaterSQLiteConnectionManager : IWaterSQLiteConnectionManager
    {
        //Gets the SQLite connection.</value>
        //The connection.
        public SQLiteConnection Connection { get; private set; }

        // The database path.
        private string _dbPath;

        //Initializes a new instance of the <see cref="WaterSQLiteConnectionManager"/> class.
        //dbPath">The database path.</param>
        public WaterSQLiteConnectionManager(string dbPath)
        {
            // The path is kept so that Connect can open the same file again after a reset.
            _dbPath = dbPath;
            //create the sql-lite connection
            Connect();
        }

        //Resets the connection.
        public void ResetConnection()
        {
            // The old connection is closed before it is replaced. Repositories that read the
            // Connection property afterwards get the new one.
            Connection.Close();
            // Tables are not created again here, because they already exist in the file at
            // _dbPath.
            Connect();
        }

        // Connect to the database.
        private void Connect()
        {
            //create database connection
            Connection = new SQLiteConnection(_dbPath, true);
        }
    }
}
