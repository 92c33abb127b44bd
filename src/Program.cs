/*
 * Runs as a console program that empties the Oracle table EXT_EPSD_ERRORS for a given user and
 * data source, then prints a message and returns an exit code. Main checks the arguments, the
 * constructor stores the trimmed user, data source and configuration path, and Truncate looks up
 * the password, connects and runs the statement. Failures are printed and mapped to negative
 * return codes, while success returns 0.
 */
using System;
using System.IO;
using System.Reflection;

using LormeVioLibrary;
using Oracle.ManagedDataAccess.Client;

namespace QuavoVel
{
    /// <summary>
    /// The class contains properties and methods to truncate JI error table.
    /// </summary>
    // ReSharper disable once InconsistentNaming
    class TruncateJIErrors
    {
        /// <summary>
        /// Execution logic for the application
        /// </summary>
        /// <param name="args"></param>
        private static int Main(string[] args)
        {
            // Starts as the failure code; each branch below overwrites it.
            var result = (int) ReturnCode.CANNOT_TRUNCATE;

            // Exactly two arguments are required; one or three arguments give ARGUMENT_MISSING
            // (-9002) and the usage text.
            if (args.Length != 2)
            {
                result = (int) ReturnCode.ARGUMENT_MISSING;
            }
            else
            {
                try
                {
                    var truncateJIErrors = new TruncateJIErrors(args);
                    result = truncateJIErrors.Truncate();
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                    result = (int) ReturnCode.CANNOT_TRUNCATE;
                }
            }

            // Success returns 0, which reaches the default case, so any value other than the two
            // enum codes prints the success message.
            switch (result)
            {
                case (int) ReturnCode.ARGUMENT_MISSING:
                    Console.WriteLine("Usage: [user] [data source]");
                    break;
                case (int) ReturnCode.CANNOT_TRUNCATE:
                    Console.WriteLine("Cannot truncate JI error table");
                    break;
                default:
                    Console.WriteLine("JI error table has been truncated");
                    break;
            }

            return result;
        }

        /// <summary>
        /// Contructor of the object
        /// </summary>
        /// <param name="args"></param>
        private TruncateJIErrors(string[] args)
        {
            login = args[0].Trim();
            dataSource = args[1].Trim();

            // The configuration file is looked up beside the entry assembly, not in the current
            // working directory.
            var directory = new FileInfo(Assembly.GetEntryAssembly().Location).Directory.ToString();
            configurationPath = Path.Combine(directory, "EPBatchFacility.xml");
        }

        /// <summary>
        /// Truncates the error table and returns the result code.
        /// </summary>
        /// <returns></returns>
        private int Truncate()
        {
            var result = (int) ReturnCode.CANNOT_TRUNCATE;

            var configurationManager = ConfigurationManager.Instance;
            configurationManager.Initialize(configurationPath);
            // The login is passed as both arguments of the password lookup.
            var password = configurationManager.PasswordForKey(login, login);

            var connectionString = $@"Data Source={dataSource};User ID={login};Password={password}";
            var connection = new OracleConnection(connectionString);

            try
            {
                connection.Open();

                var command = connection.CreateCommand();
                command.CommandText = @"TRUNCATE TABLE EXT_EPSD_ERRORS";

                // The returned value is ignored; reaching the next line is what counts as success.
                command.ExecuteScalar();

                result = 0;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                result = (int) ReturnCode.CANNOT_TRUNCATE;
            }
            finally
            {
                // Runs on success and on failure, including when Open threw.
                connection.Close();
            }

            return result;
        }

        /// <summary>
        /// Return codes for the application
        /// </summary>
        private enum ReturnCode
        {
            /// <summary>
            /// Negative values become the process exit code; 0 means the table was truncated.
            /// </summary>
            ARGUMENT_MISSING = -9002,
            CANNOT_TRUNCATE = -9001
        }

        /* Private storage */
        private readonly string configurationPath = string.Empty;
        private readonly string dataSource = string.Empty;
        private readonly string login = string.Empty;
    }
}
