/*
 * Drives Mysqllib2 through a helper that uses a fresh instance per statement and checks the
 * returned DataTableReader: one test rebuilds a table and reads its rows back, the other expects
 * null for both invalid SQL and an empty result.
 */
using System;
using System.Data;
using ClassLib;
using Xunit;

namespace ClassLib.Tests
{
    // Runs against the stand-in web database service that stubs/start starts.
    public class Mysqllib2Tests
    {
        private static DataTableReader Run(String sql)
        {
            Mysqllib2 db = new Mysqllib2();
            db.commandText = sql;
            return db.executeReader();
        }

        [Fact]
        public void ReadsBackTheSelectedRowsInOrder()
        {
            Run("DROP TABLE IF EXISTS test_items");
            Run("CREATE TABLE test_items (id INT, name VARCHAR(40), note VARCHAR(40))");
            // The first name holds &, + and %, so reading it back unchanged checks that these
            // characters survive the round trip.
            Run("INSERT INTO test_items VALUES (1, 'ink & nib + 5%', 'a'), (2, 'paper', 'b')");

            DataTableReader reader = Run("SELECT name, id FROM test_items ORDER BY id DESC");

            Assert.NotNull(reader);
            Assert.Equal(2, reader.FieldCount);
            Assert.Equal("name", reader.GetName(0));
            Assert.Equal("id", reader.GetName(1));
            Assert.True(reader.Read());
            // The INT column is expected as the string "2", not a number, so both values compare
            // as strings.
            Assert.Equal(new Object[] { "paper", "2" }, new[] { reader[0], reader[1] });
            Assert.True(reader.Read());
            Assert.Equal(new Object[] { "ink & nib + 5%", "1" }, new[] { reader[0], reader[1] });
            Assert.False(reader.Read());
        }

        [Fact]
        public void ReturnsNullOnBadSqlOrNoRows()
        {
            Assert.Null(Run("SELEC 1"));
            Assert.Null(Run("SELECT 1 FROM DUAL WHERE 1 = 0"));
        }
    }
}
