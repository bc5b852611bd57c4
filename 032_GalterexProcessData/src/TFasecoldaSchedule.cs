namespace Galterex.Process.Data
{
    using System.Linq;
    using static AppEngine.Data.QueryBuilder;
    
    public class TFasecoldaSchedule : Dao.TableFasecoldaSchedule
    {
        public TFasecoldaSchedule() : base()
        {
        }
        
        public TFasecoldaSchedule(int _ID) : base(_ID)
        {
        }
        
        public TFasecoldaSchedule(Dao.TableFasecoldaSchedule e) : base(e)
        {
        }
        
        public static TFasecoldaSchedule[] GetList()
        {
            return _GetArray<TFasecoldaSchedule>(Dao.TableFasecoldaSchedule.TableInformation.Query()
                                                  .AND(Dao.TableFasecoldaSchedule.Fields.IsDeleted, Operators.Equal, false)
                                                  .OrderBy(Dao.TableFasecoldaSchedule.Fields.ID, false));
        }
    }
}
