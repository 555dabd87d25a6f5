/*
 * Gives a WPF editor for database triggers. It validates the connection fields before a trigger is
 * saved, and its button tests a SQL Server or Oracle connection built from the typed values. Event
 * handlers registered in the constructor do this work. The Changed and Changing handlers copy the
 * password between the password box and the binder. The Validating handler checks the fields in
 * order. The test button first builds a connection string into the shared ConnectionString
 * property and then hands it to the test method for the chosen type, so the build step must always
 * come first.
 */
using System;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Controls;
using AutoMate.Triggers.UI;
using AutoMate.Triggers.UI.WPF;
using AutoMate.Triggers.UI.WPF.Controls;

using AutoMate.Triggers.Stock.Binders;

using AutoMate.Resources.Triggers.Database;
using System.Data;

using Oracle.ManagedDataAccess.Client;

namespace AutoMate.Triggers.Stock.UI.Editors
{
    [TriggerEditorAttribute(typeof(DatabaseTrigger))]
    public partial class DatabaseEditor : TriggerEditor
    {
        #region Properties

        /// <summary>
        /// Written by GetSQLConnectionString or GetOracleConnectionString and read by the matching
        /// Test method.
        /// </summary>
        private string ConnectionString { get; set; }

        #endregion

        public DatabaseEditor()
        {
            InitializeComponent();

            TriggerChanged += DatabaseEditor_TriggerChanged;
            TriggerChanging += DatabaseEditor_TriggerChanging;
            TriggerValidating += DatabaseEditor_TriggerValidating;
        }

        private DatabaseBinder DatabaseBinder
        {
            get
            {
                // A direct cast, so a DataBinder of any other type makes this getter throw
                // InvalidCastException.
                return (DatabaseBinder)DataBinder;
            }
        }

        void DatabaseEditor_TriggerChanged(object sender, TriggerChangedEventArgs args)
        {
            DatabaseBinder binder = args.Binder as DatabaseBinder;
            // The password is copied by hand because PasswordBox.Password is not a dependency
            // property and cannot be data-bound.
            txtPassword.Password = binder.Password;

            // Expands the General section whenever a trigger is loaded.
            expGeneral.IsExpanded = true;
        }

        void DatabaseEditor_TriggerChanging(object sender, TriggerChangingEventArgs args)
        {
            DatabaseBinder binder = args.Binder as DatabaseBinder;
            // Copies the typed password back into the binder, the reverse of the load step above.
            binder.Password = txtPassword.Password;
        }

        void DatabaseEditor_TriggerValidating(object sender, TriggerValidatingEventArgs args)
        {
            // Starts as invalid so that every early return below leaves the trigger rejected; the
            // checks run in order and stop at the first failing field.
            args.IsValid = false;
            if (!Validate(txtServer, !string.IsNullOrEmpty(txtServer.Text), R.ErrorDatabaseMissingServer)) return;
            if (!Validate(txtUsername, !string.IsNullOrEmpty(txtUsername.Text), R.ErrorDatabaseMissingUsername)) return;

            // The Oracle connection string uses no database name, so that field is required only
            // for other database types.
            if (this.DatabaseBinder.DatabaseType != Binders.DatabaseType.Oracle)
            {
                if (!Validate(txtDatabase, !string.IsNullOrEmpty(txtDatabase.Text), R.ErrorDatabaseMissingDatabase)) return;
            }

            if (!Validate(txtTable, !string.IsNullOrEmpty(txtTable.Text), R.ErrorDatabaseMissingTable)) return;
            if (!DatabaseBinder.Monitor)
            {
                // The condition is the constant false, so whenever Monitor is off this check fails
                // and saving is blocked with the no-monitor error on the insert box.
                if (!ValidatePlain(chbInsert, false, R.ErrorDatabaseNoMonitor)) return;
            }

            args.IsValid = true;
        }

        private void chbInsert_LostFocus(object sender, RoutedEventArgs e)
        {
            // Removes the no-monitor error mark once the insert box loses focus.
            ClearPlainValidation(chbInsert);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Any exception, including a failed Open, skips the success box and is shown as an
            // error titled with the selected type.
            try
            {
                expGeneral.IsExpanded = true;

                if (!Validate(txtServer, !string.IsNullOrEmpty(txtServer.Text), R.ErrorDatabaseMissingServer)) return;
                if (!Validate(txtUsername, !string.IsNullOrEmpty(txtUsername.Text), R.ErrorDatabaseMissingUsername)) return;

                // Index 0 takes the SQL Server path and index 1 takes the Oracle path.
                if (cmbTypes.SelectedIndex == 0)
                {
                    if (!Validate(txtDatabase, !string.IsNullOrEmpty(txtDatabase.Text), R.ErrorDatabaseMissingDatabase)) return;

                    GetSQLConnectionString();

                    if (chbUseWindowsAuthentication.IsChecked == false)
                    {
                        TestSqlConnection();
                    }
                    else
                    {
                        // In Windows authentication mode the connection string carries no user or
                        // password, so the typed credentials go to Impersonator and the test runs
                        // inside that scope.
                        using (new Impersonator(txtUsername.Text, txtPassword.Password))
                        {
                            TestSqlConnection();
                        }
                    }
                }
                else if (cmbTypes.SelectedIndex == 1)
                {
                    GetOracleConnectionString();
                    TestOracleConnection();
                }

                MessageBox.Show(R.TestConnectionSuccess, cmbTypes.SelectedValue.ToString(), MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, cmbTypes.SelectedValue.ToString(), MessageBoxButton.OK, MessageBoxImage.Error);
            }

        }

        /// <summary>
        /// Opens the connection and checks that the session holds the CHANGE NOTIFICATION
        /// privilege; when it is missing, the method shows an error box but returns normally
        /// instead of throwing.
        /// </summary>
        private void TestOracleConnection()
        {
            using (OracleConnection connection = new OracleConnection(ConnectionString))
            {
                connection.Open();
                using (OracleCommand command = new OracleCommand("SELECT * FROM SESSION_PRIVS WHERE PRIVILEGE = 'CHANGE NOTIFICATION'", connection))
                {
                    using (OracleDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            return;
                        }
                        else
                        {
                            MessageBox.Show(R.OracleUserNoPrivilege, cmbTypes.SelectedValue.ToString(), MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens the connection and reads is_broker_enabled for the database named in the box, with
        /// the name passed as a parameter.
        /// </summary>
        private void TestSqlConnection()
        {
            using (SqlConnection connection = new SqlConnection(ConnectionString))
            {
                connection.Open();

                using (SqlCommand command = connection.CreateCommand())
                {
                    command.Connection = connection;
                    command.CommandType = CommandType.Text;

                    command.CommandText = "SELECT is_broker_enabled FROM sys.databases WHERE name = @name";

                    SqlParameter parameter = new SqlParameter();
                    parameter.ParameterName = "@name";
                    parameter.Value = txtDatabase.Text;
                    command.Parameters.Add(parameter);

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            object value = reader.GetValue(0);
                            // The bit column comes back as a Boolean whose text is "True", so the
                            // lowercased compare matches it; any matching row ends the method.
                            if (value != null && value.ToString().ToLower().Equals("true"))
                            {
                                return;
                            }
                        }
                    }

                    // Reached when no row matches or the flag is off; answering Yes enables
                    // Service Broker on that database.
                    MessageBoxResult result =MessageBox.Show(R.SQLNotReady, "SQL", MessageBoxButton.YesNo, MessageBoxImage.Warning);
                    if (result == MessageBoxResult.Yes)
                    {
                        // Identifiers cannot be parameters, so the name is wrapped in brackets
                        // with each "]" doubled, which is the T-SQL escape; ROLLBACK IMMEDIATE
                        // rolls back other open transactions on the database so the ALTER can
                        // proceed.
                        command.CommandText = String.Format("ALTER DATABASE [{0}] SET ENABLE_BROKER WITH ROLLBACK IMMEDIATE", txtDatabase.Text.Replace("]", "]]"));

                        // Executing the reader runs the statement, and the empty block only
                        // disposes it.
                        using (SqlDataReader reader = command.ExecuteReader())
                        {

                        }
                    }
                }
            }
        }

        private void GetSQLConnectionString()
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            builder.DataSource = txtServer.Text;
            builder.InitialCatalog = txtDatabase.Text;
            // IsChecked is a nullable bool, so only an explicit false selects SQL login
            // credentials; a null state falls through to integrated security.
            if (chbUseWindowsAuthentication.IsChecked == false)
            {
                builder.IntegratedSecurity = false;
                builder.UserID = txtUsername.Text;
                builder.Password = txtPassword.Password;
            }
            else
            {
                builder.IntegratedSecurity = true;
            }

            ConnectionString = builder.ConnectionString;
        }

        /// <summary>
        /// Uses the server box as the data source and always includes the user and password; no
        /// database name is set.
        /// </summary>
        private void GetOracleConnectionString()
        {
            OracleConnectionStringBuilder builder = new OracleConnectionStringBuilder();
            builder.DataSource = txtServer.Text; 
            builder.UserID = txtUsername.Text;
            builder.Password = txtPassword.Password;
            ConnectionString = builder.ConnectionString;
        }
    }
}
