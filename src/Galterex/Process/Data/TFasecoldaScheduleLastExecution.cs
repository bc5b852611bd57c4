/*
 * Stores when a schedule last ran, using the schedule's own ID as the row's key, and creates that
 * row through a checked factory.
 */
using System;
using AppEngine;
using AppEngine.Data.Dao.dbengine;

namespace Galterex.Process.Data {
    public class TFasecoldaScheduleLastExecution : Dao.TableFasecoldaScheduleLastExecution {
        public TFasecoldaScheduleLastExecution(TFasecoldaSchedule e) : base(e._ID) { }
        
        /// <summary>
        /// Private, so outside code must go through the schedule-based constructor or CreateLinked.
        /// </summary>
        private TFasecoldaScheduleLastExecution() { }

        public static TFasecoldaScheduleLastExecution CreateLinked(TFasecoldaSchedule e) {
            // A non-positive schedule ID is rejected before any row is written.
            if (e._ID <= 0) {
                throw new AppEngine.AppException.DBException("Debe existir un registro FasecoldaSchedule para crear un FasecoldaScheduleLastExecution", "FasecoldaScheduleLastExecution");
            }

            // Stamps the local clock time, not UTC, and saves at once.
            TFasecoldaScheduleLastExecution s = new TFasecoldaScheduleLastExecution() { _ID = e._ID, _LastExecution = DateTime.Now};
            s.Save();
            return s;
        }
    }
}
