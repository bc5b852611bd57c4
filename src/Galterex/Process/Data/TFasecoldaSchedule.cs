/*
 * Lists schedules not marked deleted and reads or records each schedule's last run through a
 * linked TFasecoldaScheduleLastExecution row. A missing linked row surfaces as
 * DBNotFoundException, which both instance methods catch.
 */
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
            // Rows with IsDeleted set are left out, and the result is ordered by ID.
            return _GetArray<TFasecoldaSchedule>(Dao.TableFasecoldaSchedule.TableInformation.Query()
                                                  .AND(Dao.TableFasecoldaSchedule.Fields.IsDeleted, Operators.Equal, false)
                                                  .OrderBy(Dao.TableFasecoldaSchedule.Fields.ID, false));
        }

        /// <summary>
        /// Fecha de la última ejecución del horario; DateTime.MinValue si nunca se ha ejecutado.
        /// </summary>
        public System.DateTime LastExecution()
        {
            try
            {
                // The linked row is loaded from this schedule; when it is absent, the catch below
                // supplies the never-run value.
                return new TFasecoldaScheduleLastExecution(this)._LastExecution;
            }
            catch (AppEngine.AppException.DBNotFoundException)
            {
                return System.DateTime.MinValue;
            }
        }

        /// <summary>
        /// Registra la hora actual como última ejecución del horario.
        /// </summary>
        public void UpdateLastExecutionNow()
        {
            try
            {
                TFasecoldaScheduleLastExecution last = new TFasecoldaScheduleLastExecution(this);
                last._LastExecution = System.DateTime.Now;
                last.Save();
            }
            catch (AppEngine.AppException.DBNotFoundException)
            {
                // With no linked row yet, CreateLinked is called instead of saving, so the first
                // call for a schedule always takes this branch.
                TFasecoldaScheduleLastExecution.CreateLinked(this);
            }
        }
    }
}
