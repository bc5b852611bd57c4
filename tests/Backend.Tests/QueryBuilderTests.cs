/*
 * Builds SQL with both query builders while the thread culture writes decimals with a comma. It
 * then asserts that the text uses invariant numbers, and runs some of the queries against the SQL
 * Server database. InColombia swaps the culture around each test and restores it even when the
 * test fails.
 */
using System;
using System.Globalization;
using System.Threading;
using AppEngine.Data;
using AppEngine.Data.Dao.dbengine;
using AppEngine.Data.SqlQueryBuilder;
using Galterex.Process.Data.Dao;
using Xunit;
using static AppEngine.Data.QueryBuilder;

namespace Backend.Tests
{
    /// <summary>
    /// The query builders (SqlQueryBuilder.SQLQuery, Data.QueryBuilder) under a comma-decimal culture, against the SQL Server stand-in.
    /// </summary>
    [Collection("stack")]
    public class QueryBuilderTests
    {
        /// <summary>
        /// Its names are the column names of the table that the last test creates.
        /// </summary>
        private enum NoteFields { ID, Note, Amount }

        /// <summary>
        /// The constructor takes the fixture only to join the collection, so the database is up.
        /// </summary>
        public QueryBuilderTests(Stack stack) { }

        /// <summary>Runs the test under Colombia's culture (decimal comma).</summary>
        internal static void InColombia(Action test)
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // es-CO writes 0.5 as 0,5, which would break the SQL if a builder used the current
            // culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("es-CO");
            try { test(); }
            finally { Thread.CurrentThread.CurrentCulture = culture; }
        }

        [Fact]
        public void SqlQueryWritesInvariantNumbersAndATopWithOneColumn() => InColombia(() =>
        {
            var db = new SQLServer(System.Configuration.ConfigurationManager.ConnectionStrings[0].ConnectionString);
            // A literal string is quoted, plain numbers stay bare, and all of them keep the
            // decimal point.
            string sql = db.Select("ID").From("AppLog").Where("ID", ">", db.LiteralString(0.5)).AND("ID", 1.5).AND_Between("ID", 0.25, 2.5).ToString();
            Assert.Contains("ID > '0.5'", sql);
            Assert.Contains("ID = 1.5", sql);
            Assert.Contains("ID BETWEEN 0.25 AND 2.5", sql);
            // TOP 2 passed as its own column argument must still run.
            Assert.NotNull(db.Data(db.Select("TOP 2", "ID").From("AppLog")));
        });

        [Fact]
        public void QueryBuilderWritesColumnNamesInvariantNumbersAndClausesInOrder() => InColombia(() =>
        {
            TableInfo log = TableAppLog.TableInformation;
            // Clauses come out in SQL order, GROUP BY before ORDER BY, even though they are called
            // the other way round. Columns are qualified with the table name.
            string condition = log.Query().AND(TableAppLog.Fields.ID, Operators.LessThan, 2.5).OR(TableAppLog.Fields.ID_AppUser, Operators.Equal, TableAppLog.Fields.ID)
                .AND(TableAppLog.Fields.ID, Operators.GreaterOrEqualThan, TableAppLog.Fields.ID_AppUser).OrderBy(TableAppLog.Fields.ID_AppUser).GroupBy(TableAppLog.Fields.ID_AppUser).GetConditionOnly(true);
            Assert.Equal("AppLog.ID < 2.5 OR AppLog.ID_AppUser = AppLog.ID AND AppLog.ID >= AppLog.ID_AppUser GROUP BY AppLog.ID_AppUser ORDER BY AppLog.ID_AppUser", condition);
            Assert.NotNull(log.Query().Result(TableAppLog.Fields.ID_AppUser).GroupBy(TableAppLog.Fields.ID_AppUser)
                .Having(AggregateFunction.COUNT, TableAppLog.Fields.ID, Operators.GreaterOrEqualThan, 1).OrderBy(TableAppLog.Fields.ID_AppUser).GetDataTable());
        });

        [Fact]
        public void MassiveUpdateSetsNullAndFractions() => InColombia(() =>
        {
            SQLOperations.ExeCommand("CREATE TABLE QueryBuilderNotes (ID int NOT NULL PRIMARY KEY, Note varchar(32), Amount float); INSERT INTO QueryBuilderNotes VALUES (1, 'a', 1)");
            // MassiveUpdate takes field and value pairs: here Note is set to NULL and Amount to
            // 2.5 for ID 1.
            new TableInfo("QueryBuilderNotes").Query().AND(NoteFields.ID, 1).MassiveUpdate(NoteFields.Note, null, NoteFields.Amount, 2.5);
            // Finding the row by Note IS NULL shows that the null was written as NULL, not as
            // text.
            Assert.Equal(2.5, SQLOperations.GetUniqueValue("SELECT Amount FROM QueryBuilderNotes WHERE Note IS NULL"));
        });
    }
}
