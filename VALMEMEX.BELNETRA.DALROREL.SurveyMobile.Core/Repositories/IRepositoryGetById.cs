/*
 * Generic single-record lookup. Model must be a class with a parameterless constructor, and IdType
 * must be a value type such as int or Guid.
 */
using SQLite;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    public interface IRepositoryGetById<Model, IdType> where Model : class, new() where IdType : struct
    {
        Model GetById(IdType id);
    }
}
