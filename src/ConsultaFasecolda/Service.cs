/*
 * Runs the scheduler as a Windows service or in the foreground. A background thread wakes about
 * once a second, or every ten seconds in console mode. Each pass purges old data at most once per
 * UTC day, refreshes the cached schedule list, and starts a thread-pool task for each enabled
 * schedule whose day bit and start minute match the current time. The ManualResetEvent
 * control_execution is the gate between that thread and the service callbacks: OnPause resets it
 * so the loop blocks, and OnContinue, OnStop and OnShutdown set it so the loop wakes. KeepRunning
 * and PauseExecution say why the loop woke.
 */
using AppEngine.Data;
using Galterex.Process.Data;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using Newtonsoft.Json;
using Galterex.Process.Data.Dao;
using System.ServiceProcess;

namespace ConsultaFasecolda
{
    public class Service : ServiceBase
    {
        #region Const
        const string MODULE_NAME = MainController.MODULE_NAME;
        #endregion
        #region Properties

        public bool KeepRunning { get; private set; }
        public bool PauseExecution { get; private set; }
        /// <summary>
        /// Copied from MainController in StartExecution; the loop itself reads MainController's
        /// flags directly.
        /// </summary>
        bool ConsoleMode;
        bool DebugMode;
        ManualResetEvent control_execution;
        /// <summary>
        /// Cached schedule list, refilled by ReadSchedules and emptied while paused.
        /// </summary>
        TFasecoldaSchedule[] Schedules;
        /// <summary>
        /// Starts one day in the past, so the first ReadSchedules call always loads from the
        /// database.
        /// </summary>
        DateTime LastScheduleUpdated;
        /// <summary>
        /// MinutesToUpdate is the cache lifetime for Schedules, 60 by default. MaxMonths is the age
        /// in months past which ClearPreviousData deletes rows, 3 by default.
        /// </summary>
        int MinutesToUpdate;
        int MaxMonths;
        #endregion

        #region Construction
        public Service()
        {
            KeepRunning = false;
            PauseExecution = false;
            DebugMode = false;
            ConsoleMode = false;
            control_execution = new ManualResetEvent(false);
            Schedules = new TFasecoldaSchedule[0];
            LastScheduleUpdated = DateTime.Now.AddDays(-1);
            MinutesToUpdate = TAppConfiguration.GetConfiguration(MODULE_NAME,"fasecolda_sched_interval",60);
            MaxMonths = TAppConfiguration.GetConfiguration(MODULE_NAME, "fasecolda_sched_maxmonths", 3);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Inicia el ciclo de ejecución
        /// </summary>
        public void StartExecution()
        {
            DebugMode = MainController.DebugMode;
            ConsoleMode = MainController.IsConsole;
            KeepRunning = true;
            PauseExecution = false;
            // The gate is opened before the thread starts, so the first unbounded wait in Execute
            // returns at once.
            control_execution.Set();

            Thread execution = new Thread(Execute);
            execution.Priority = ThreadPriority.BelowNormal;
            execution.Start();
            // In console mode this blocks until Execute returns. As a service it returns right
            // away, so OnStart can complete.
            if (MainController.IsConsole)
            {
                Console.WriteLine("Oprima Ctrl+C para finalizar ejecución");
                Console.WriteLine();
                Console.WriteLine();
                execution.Join();
            }
        }

        private void ReleaseResources()
        {
            // An empty array bypasses the cache age check, so the first ReadSchedules after
            // resuming reloads from the database.
            Schedules = new TFasecoldaSchedule[0];
        }

        protected override void OnStart(string[] args)
        {
            base.OnStart(args);

            MainController.WriteLog("OnStart", "Iniciando servicio");
            StartExecution();
        }

        protected override void OnContinue()
        {
            base.OnContinue();
            PauseExecution = false;
            MainController.WriteLog("OnContinue", "Reanudando servicio");
            // Opening the gate releases the loop from its unbounded wait.
            control_execution.Set();
        }

        protected override void OnPause()
        {
            base.OnPause();
            PauseExecution = true;
            MainController.WriteLog("OnPause", "Pausando servicio");
            // Closing the gate makes Execute block at its unbounded wait once it reaches it.
            control_execution.Reset();
        }

        protected override void OnShutdown()
        {
            base.OnShutdown();
            MainController.WriteLog("OnShutdown", "Apagado de sistema operativo recibido");
            // Both stop paths clear KeepRunning and then open the gate. A sleeping or blocked loop
            // then wakes, finishes its current pass and exits.
            KeepRunning = false;
            control_execution.Set();
        }

        protected override void OnStop()
        {
            base.OnStop();
            MainController.WriteLog("OnStop", "Deteniendo servicio");
            KeepRunning = false;
            control_execution.Set();
        }

        private void Execute()
        {
            MainController.WriteLog("Execute()", "Iniciando ejecución");
            while (KeepRunning)
            {
                if (!PauseExecution)
                {
                    // Resetting and then waiting with a timeout acts as a sleep that can be cut
                    // short: 1 s as a service, 10 s on console. OnStop or OnShutdown ends it early
                    // by setting the event.
                    control_execution.Reset();
                    control_execution.WaitOne(MainController.IsConsole ? 10000 : 1000);
                    // A pause during the wait reset the event: it stays reset.
                    if (!PauseExecution) control_execution.Set();
                }

                if (PauseExecution)
                {
                    // While paused, the cached schedules are dropped before blocking until
                    // OnContinue or a stop sets the event.
                    ReleaseResources();
                }
                // After a stop the event is set, so the body below runs once more before the while
                // test ends the loop. The KeepRunning check before each launch stops that pass
                // from starting new tasks.
                control_execution.WaitOne();

                if(MainController.DebugMode && MainController.VerboseRunning)
                {
                    MainController.WriteLog("Execute()", "Running...");
                }

                //read data
                ClearPreviousData();
                ReadSchedules();
                // One timestamp serves every schedule in this pass, so all are compared against
                // the same minute.
                DateTime now = DateTime.Now;
                foreach (TFasecoldaSchedule sch in Schedules)
                {
                    if (!(sch._IsEnabled && !sch._IsDeleted))
                    {
                        continue;
                    }

                    // A schedule flagged _Indefinitely ignores _EndDate but still waits for
                    // _StartDate.
                    if (!sch._Indefinitely)
                    {
                        if(now > sch._EndDate)
                        {
                            if (MainController.DebugMode && MainController.VerboseListEvents)
                            {
                                MainController.WriteLog("Execute()", string.Format("Omitiendo programación [{0}] por rango de tiempo finalizado. EndDate:{1}",
                                sch._ID,
                                sch._EndDate.ToString("dd.MMM.yyyy HH:mm:ss")));
                            }
                            continue;
                        }
                    }

                    if(now < sch._StartDate)
                    {
                        if (MainController.DebugMode && MainController.VerboseListEvents)
                        {
                            MainController.WriteLog("Execute()", string.Format("Omitiendo programación [{0}]. Programación para el futuro. StartDate:{1}",
                                sch._ID,
                                sch._StartDate.ToString("dd.MMM.yyyy HH:mm:ss")));
                        }
                        continue;
                    }

                    // Minutes since local midnight, compared exactly with _StartTime. For example,
                    // 08:30 gives 510.
                    var now_mns = (now.Hour * 60) + now.Minute;
                    var today = CurrentDay(now);
                    var could_execute = false;
                    // The day matches when today's single bit from CurrentDay is set in
                    // _ScheduleDays.
                    var hit_day = (sch._ScheduleDays & today) == today;
                    var hit_time = now_mns == sch._StartTime;

                    if (hit_time && hit_day)
                    {
                        // The loop ticks many times within one minute, and the stored last run
                        // prevents repeats. After a launch at minute 510, later ticks that same
                        // minute see last_execution_mns equal to now_mns, so the test below fails.
                        DateTime last_execution = sch.LastExecution();
                        var last_execution_mns = (last_execution.Hour * 60) + last_execution.Minute;
                        //aún no se envía
                        if(last_execution.Date != now.Date || last_execution_mns < now_mns)
                        {
                            // Breaking here also skips the remaining schedules of this pass.
                            if (PauseExecution) break;
                            if (!KeepRunning) break;

                            //update last execution
                            sch.UpdateLastExecutionNow();
                            // The last run is recorded before the task starts, so the next tick
                            // sees it. The task is not awaited, so several schedules can run at
                            // once and the loop does not wait for them.
                            Task.Run(() => CallFasecolda(sch));
                            could_execute = true;
                        }
                    }

                    // In debug mode only, logs why a schedule did not launch, checking the day
                    // first, then the minute, then an earlier launch.
                    if (!could_execute)
                    {
                        if (MainController.DebugMode && MainController.VerboseListEvents)
                        {
                            if (!hit_day)
                            {
                                MainController.WriteLog("Execute()", string.Format("Programación [{0}] omitida por día de ejecución. Días:[{1}]. DíaActual:{2}", 
                                    sch._ID, 
                                    Convert.ToString(sch._ScheduleDays, 2),
                                    Convert.ToString(today,2)));
                            }else if (!hit_time)
                            {
                                MainController.WriteLog("Execute()", string.Format("Programación [{0}] omitida por minuto de ejecución. StartTime:{1}mins. CurrentTime: {2}mins.", 
                                    sch._ID, 
                                    sch._StartTime,
                                    now_mns));
                            }
                            else
                            {
                                MainController.WriteLog("Execute()", string.Format("Programación [{0}] omitida porque ya se lanzó esta ejecución. StartTime:{1}mins. CurrentTime: {2}mins.",
                                    sch._ID, 
                                    sch._StartTime,
                                    now_mns));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reloads from TFasecoldaSchedule.GetList when the cache is empty or older than
        /// MinutesToUpdate, and otherwise keeps the cached array. An empty result reloads on every
        /// tick, because the length test skips the age check.
        /// </summary>
        private void ReadSchedules()
        {
            TimeSpan elapsed = DateTime.Now - LastScheduleUpdated;
            if (Schedules.Length != 0)
            {
                if(elapsed.TotalMinutes < MinutesToUpdate)
                {
                    if (MainController.DebugMode && MainController.VerboseListEvents)
                    {
                        var information = new Dictionary<string, string>();
                        information.Add("Count", Schedules.Length.ToString());
                        foreach(var sch in Schedules)
                        {
                            if (sch._IsEnabled)
                            {
                                information.Add("ID:"+sch._ID.ToString(), sch._Description);
                            }
                        }
                        MainController.WriteLog("Execute()", "Operando lista de programaciones en caché.", false, information);
                    }
                    return;
                }
            }
            // The timestamp is taken before the query, so the query's duration counts toward the
            // next refresh interval.
            LastScheduleUpdated = DateTime.Now;
            Schedules = TFasecoldaSchedule.GetList();
            if (MainController.DebugMode && MainController.VerboseListEvents)
            {
                var information = new Dictionary<string, string>();
                information.Add("Count", Schedules.Length.ToString());
                foreach (var sch in Schedules)
                {
                    if (sch._IsEnabled)
                    {
                        information.Add("ID:" + sch._ID.ToString(), sch._Description);
                    }
                }
                MainController.WriteLog("Execute()", "Consultando lista de programaciones desde la base de datos.",false, information);
            }
        }

        /// <summary>
        /// Elimina los datos con un máximo MaxMonths
        /// </summary>
        private void ClearPreviousData()
        {
            // The cutoff is MaxMonths before the current UTC time, which is three months with the
            // default setting.
            DateTime before = DateTime.UtcNow.AddMonths(MaxMonths * -1);
            // The last purge time is stored as ticks. When the setting is absent,
            // DateTime.MinValue makes the test below true, so the first pass purges.
            DateTime last_delete = new DateTime(TAppConfiguration.GetConfiguration(MODULE_NAME, "LastDataDelete", DateTime.MinValue.Ticks));
            // Runs at most once per UTC calendar day, even though the loop calls this method every
            // tick.
            if (last_delete.Date < DateTime.UtcNow.Date)
            {
                MainController.WriteLog("FasecoldaInfo.ClearPreviousData::DeleteBefore()", "Ejecutando limpieza de datos previos en SQLServer", false, new Dictionary<string, string>()
                {
                    { "before [Recibido]",before.ToString("dd.MMM.yyyy HH:mm:ss") },
                    { "last_delete [Actual]",last_delete.ToString("dd.MMM.yyyy HH:mm:ss") },
                    { "last_delete.Date < DateTime.UtcNow.Date",(last_delete.Date < DateTime.UtcNow.Date).ToString() }
                });

                var errors_on = new List<string>();
                // Each table's delete is tried on its own. A failure is logged and added to
                // errors_on without stopping the other delete.
                try
                {
                    TFasecoldaCambiosGuia.DeleteBefore(before);
                }catch(Exception ex)
                {
                    MainController.WriteLog("FasecoldaInfo.ClearPreviousData::DeleteBefore()", "Error al ejecutar limpieza de datos previos en SQLServer", true, new Dictionary<string, string>()
                    {
                        { "before", before.ToString("dd.MMM.yyyy HH:mm:ss") },
                        { "exception", ex.Message }
                    });
                    errors_on.Add("FasecoldaCambiosGuia");
                }

                try
                {
                    TFasecoldaCambiosGuiaModelo.DeleteBefore(before);
                }
                catch (Exception ex)
                {
                    MainController.WriteLog("FasecoldaInfo.ClearPreviousData()", "Error al ejecutar limpieza de datos previos en SQLServer", true, new Dictionary<string, string>()
                    {
                        { "before", before.ToString("dd.MMM.yyyy HH:mm:ss") },
                        { "exception", ex.Message }
                    });
                    errors_on.Add("FasecoldaCambiosGuiaModelo");
                }

                // The purge time is saved even when a delete failed, so a retry waits until the
                // next UTC day.
                TAppConfiguration.SetConfiguration(MODULE_NAME, "LastDataDelete", DateTime.UtcNow.Ticks);

                if (errors_on.Count <= 0) errors_on.Add("Ninguno");
                MainController.WriteLog("FasecoldaInfo.ClearPreviousData::DeleteBefore()", "Limpieza de datos previos en SQLServer ejecutada", true, new Dictionary<string, string>()
                {
                    { "before", before.ToString("dd.MMM.yyyy HH:mm:ss") },
                    { "errors_on", string.Join(" | ", errors_on.ToArray()) }
                });
            }
        }

        private int CurrentDay(DateTime date)
        {
            // Maps each weekday to one bit, with Sunday highest: Sunday (0) gives 1<<6 = 64,
            // Monday gives 32 and Saturday (6) gives 1.
            int ret = 0x01 << (6 - ((int)date.DayOfWeek));
            return ret;
        }

        /// <summary>
        /// Runs on a thread-pool task started by Execute. FasecoldaInfo gets the schedule and this
        /// service, and ProcessData does the work. The result summary is printed only in console
        /// mode.
        /// </summary>
        private void CallFasecolda(TFasecoldaSchedule schedule)
        {
            if (MainController.DebugMode && MainController.VerboseListEvents)
            {
                MainController.WriteLog("Execute()", string.Format("Lanzando tarea {0} {1}",
                    schedule._ID,
                    schedule._Description));
            }

            FasecoldaInfo info = new FasecoldaInfo(schedule, this);
            info.ProcessData();

            if (MainController.IsConsole)
            {
                MainController.WriteLog("CallFasecolda", "Resultados", false, new Dictionary<string, string>()
                {
                    { "Id",schedule._ID.ToString() },
                    { "Programación", schedule._Description },
                    { "Tiempo Total", (info.TotalMillisecondsElapsed / 1000) + "seg" },
                    { "Tiempo Promedio", (info.AVGMillisecondsElapsed / 1000) + "seg" },
                    { "Páginas Cargadas", info.PageLoaded.ToString() }
                });
            }
        }
        #endregion
    }
}
