/*
 * Runs the space-joined command-line arguments as one SQL command and prints each row as
 * comma-separated name=value pairs.
 */
using System;
using System.Data;
using ClassLib;

Mysqllib2 db = new Mysqllib2();
db.commandText = String.Join(" ", args);
DataTableReader reader = db.executeReader();
if (reader == null) {
    Console.WriteLine("No records.");
    return;
}
while (reader.Read())
{
    for (int i = 0; i < reader.FieldCount; i++) {
        // The last field ends the row with a newline instead of a comma.
        Console.Write(reader.GetName(i) + "=" + reader.GetString(i) + (i < reader.FieldCount - 1 ? ", " : "\n"));
    }
}
