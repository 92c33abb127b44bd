/*
 * Tests the program by starting its built DLL with dotnet, capturing standard output and the exit
 * code, and checking both against each argument case. The truncation case also seeds and counts
 * rows in EXT_EPSD_ERRORS directly over Npgsql.
 */
using System;
using System.Diagnostics;
using System.IO;

using Npgsql;
using Xunit;

namespace QuavoVel.Tests
{
    /// <summary>
    /// Runs the built program as a process, as a user does. The job's tests need the stand-in server
    /// of stubs/start-server.sh and the build with -p:OracleStandIn=true.
    /// </summary>
    public class TruncateJIErrorsTests
    {
        [Fact]
        public void WrongCountOfArgumentsPrintsUsage()
        {
            var (output, exitCode) = Run("epbatch");

            Assert.Equal("Usage: [user] [data source]\n", output);
            // Only the low byte of the exit code comes back here, so -9002 & 0xFF is 214.
            Assert.Equal(-9002 & 0xFF, exitCode);
        }

        [Fact]
        public void LoginMissingFromConfigurationCannotTruncate()
        {
            var (output, exitCode) = Run("nobody", "localhost");

            // The first line matches the message PasswordForKey throws when no password element is
            // found.
            Assert.Equal("No password for key 'nobody' in section 'nobody'\nCannot truncate JI error table\n", output);
            // -9001 & 0xFF is 215.
            Assert.Equal(-9001 & 0xFF, exitCode);
        }

        [Fact]
        public void TruncatesErrorTable()
        {
            using var connection = new NpgsqlConnection(SampleDatabase);
            connection.Open();
            // Two rows are inserted so the test fails if nothing is removed.
            using var insert = new NpgsqlCommand("INSERT INTO EXT_EPSD_ERRORS VALUES (@message), (@message)", connection);
            insert.Parameters.AddWithValue("message", "sample error");
            insert.ExecuteNonQuery();

            var (output, exitCode) = Run("epbatch", "localhost");

            Assert.Equal("JI error table has been truncated\n", output);
            Assert.Equal(0, exitCode);
            using var count = new NpgsqlCommand("SELECT COUNT(*) FROM EXT_EPSD_ERRORS", connection);
            // COUNT(*) comes back as a long, hence 0L.
            Assert.Equal(0L, count.ExecuteScalar());
        }

        [Fact]
        public void RefusedConnectionCannotTruncate()
        {
            var (output, exitCode) = Run("epbatch", "localhost:1");

            // The error text of the refused connection is not fixed, so any non-empty first line
            // is accepted.
            Assert.Matches("^.+\nCannot truncate JI error table\n$", output);
            Assert.Equal(-9001 & 0xFF, exitCode);
        }

        private static (string, int) Run(params string[] args)
        {
            var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
            // The program's DLL is expected beside the test assembly.
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "TruncateJIErrors.dll"));
            foreach (var arg in args)
            {
                start.ArgumentList.Add(arg);
            }

            using var process = Process.Start(start);
            // Output is read to the end before waiting, so a full pipe cannot stall the child.
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return (output, process.ExitCode);
        }

        /* Private storage */
        private const string SampleDatabase = "Host=localhost;Username=epbatch;Password=epbatch_pw";
    }
}
