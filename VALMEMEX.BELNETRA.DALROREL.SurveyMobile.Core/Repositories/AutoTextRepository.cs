/*
 * Holds AutoText rows in the SQLite database behind the shared connection manager, with direct
 * writes and reads plus two list lookups: one by assessment type ids and one by assessment table
 * column ids. Both lookups build an IN list from the given ids and sort the matching texts
 * alphabetically, ignoring case. The constructor makes sure the table exists before any of these
 * run.
 */
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    public class AutoTextRepository : IAutoTextRepository
    {
        private IWaterSQLiteConnectionManager _waterconnection;

        // Constructor
        public AutoTextRepository(IWaterSQLiteConnectionManager connection)
        {
            _waterconnection = connection;
            // Creates the AutoText table if it is absent.
            _waterconnection.Connection.CreateTable<AutoText>();
        }

        public int Add(AutoText autoText)
        {
            return _waterconnection.Connection.Insert(autoText);
        }

        public int AddMany(IEnumerable<AutoText> autoTexts)
        {
            return _waterconnection.Connection.InsertAll(autoTexts);
        }

        public int DeleteAll()
        {
            return _waterconnection.Connection.DeleteAll<AutoText>();
        }

        public int DeleteMany(IEnumerable<AutoText> autoTexts)
        {
            // Deletes row by row and adds up the counts; unknown rows add zero, and an empty input
            // gives 0.
            int retVal = 0;
            foreach (AutoText att in autoTexts)
            {
                retVal += Delete(att);
            }
            return retVal;
        }

        public int Delete(AutoText autoText)
        {
            return _waterconnection.Connection.Delete(autoText);
        }

        public AutoText GetById(Guid guid)
        {
            // Key lookup using the Guid's string form; it throws when nothing matches.
            return _waterconnection.Connection.Get<AutoText>(guid.ToString());
        }

        public IList<AutoText> GetAll()
        {
            return _waterconnection.Connection.Table<AutoText>().ToList();
        }

        public IList<AutoText> GetAllByAssessmentTypeIds(IEnumerable<int> ids)
        {
            // COLLATE NOCASE makes the sort ignore ASCII letter case, so 'apple' and 'Apple' sort
            // together, ahead of 'Banana'.
            string qryCmd = @"SELECT * 
                        FROM AutoText
                        WHERE AssessmentTypeId IN ({0})
                        ORDER BY Text
                        COLLATE NOCASE;";
            // The ints are joined into the SQL text, so ids {4,7} give IN (4,7); an empty set
            // gives IN (), which matches no rows.
            qryCmd = string.Format(qryCmd, string.Join(",", ids));

            return _waterconnection.Connection.Query<AutoText>(qryCmd).ToList();
        }

        public IList<AutoText> GetAllByAssessmentTableColumnIds(IEnumerable<int> ids)
        {
            string qryCmd = @"SELECT * 
                        FROM AutoText
                        WHERE AssessmentTableColumnId IN ({0})
                        ORDER BY Text
                        COLLATE NOCASE;";
            // Uses the same list building as GetAllByAssessmentTypeIds, applied to
            // AssessmentTableColumnId.
            qryCmd = string.Format(qryCmd, string.Join(",", ids));

            return _waterconnection.Connection.Query<AutoText>(qryCmd).ToList();
        }

        public int Update(AutoText autoText)
        {
            return _waterconnection.Connection.Update(autoText);
        }

        public int UpdateMany(IEnumerable<AutoText> autoTexts)
        {
            // Updates each row by primary key and returns the total number of rows changed.
            return _waterconnection.Connection.UpdateAll(autoTexts);
        }

    }
}
