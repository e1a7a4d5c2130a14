/*
 * Stores SkillType rows in the local SQLite database through the injected connection manager and
 * creates the table on construction. GetAll and GetById are explicit interface implementations, so
 * callers can reach them only through an ISkillTypeRepository reference, while the other members
 * are public on the class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    public class SkillTypeRepository : ISkillTypeRepository
    {
        private IWaterSQLiteConnectionManager _waterconnection;

        public SkillTypeRepository(IWaterSQLiteConnectionManager connection)
        {
            _waterconnection = connection;
            _waterconnection.Connection.CreateTable<SkillType>();
        }

        public int AddMany(IEnumerable<SkillType> skillTypes)
        {
            return _waterconnection.Connection.InsertAll(skillTypes, true);
        }

        public int Delete(SkillType skillType)
        {
            return _waterconnection.Connection.Delete(skillType);
        }

        public int DeleteMany(IEnumerable<SkillType> skillTypes)
        {
            int totalDeleted = 0;
            foreach (var skillType in skillTypes)
            {
                totalDeleted += Delete(skillType);
            }
            return totalDeleted;
        }

        public int DeleteAll()
        {
            return _waterconnection.Connection.DeleteAll<SkillType>();
        }

        IList<SkillType> ISkillTypeRepository.GetAll()
        {
            return _waterconnection.Connection.Table<SkillType>().ToList();
        }

        SkillType ISkillTypeRepository.GetById(int id)
        {
            return _waterconnection.Connection.Get<SkillType>(id);
        }

        public int UpdateMany(IEnumerable<SkillType> skillTypes)
        {
            // Rows are updated by primary key in one transaction, and the return value is the
            // number of rows changed.
            return _waterconnection.Connection.UpdateAll(skillTypes, true);
        }

        public DateTime GetMaxLastUpdate()
        {
            // Takes the single row with the largest LastUpdated and returns its timestamp. When
            // the table is empty it returns a fixed early date, so callers always get a usable
            // lower bound.
            var query = @"SELECT * 
                        FROM SkillType
                        ORDER BY LastUpdated DESC LIMIT 1;";


            var maxLuDate = _waterconnection.Connection.Query<SkillType>(query).FirstOrDefault();

            if (maxLuDate == null)
            {
                return new DateTime(2000, 1, 1);
            }
            else
            {
                return maxLuDate.LastUpdated;
            }
        }
    }
}
