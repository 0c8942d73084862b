using System.Data;
using MySqlConnector;

namespace AsignaFotosAlumnos.escolarDataSetTableAdapters
{
    /// <summary>
    /// Reads every clave_unica of the students. The caller sets Connection.ConnectionString
    /// before GetData; the adapter opens and closes the connection around the query.
    /// </summary>
    public partial class TodasLasClavesDeAlumnosTableAdapter : System.ComponentModel.Component
    {
        private readonly MySqlConnection _connection = new MySqlConnection();

        public MySqlConnection Connection
        {
            get { return this._connection; }
        }

        public virtual DataTable GetData()
        {
            using (MySqlDataAdapter adapter = new MySqlDataAdapter("SELECT clave_unica FROM alumnos", this.Connection))
            {
                DataTable dataTable = new DataTable("TodasLasClavesDeAlumnos");
                adapter.Fill(dataTable);
                return dataTable;
            }
        }
    }

    /// <summary>
    /// Stores one student's photo. ActualizoFoto returns the rows matched by clave_unica, so zero
    /// means that no student has that key.
    /// </summary>
    public partial class FotoAlumnoTableAdapter : System.ComponentModel.Component
    {
        private readonly MySqlConnection _connection = new MySqlConnection();

        public MySqlConnection Connection
        {
            get { return this._connection; }
        }

        public virtual int ActualizoFoto(byte[] foto, int claveUnica)
        {
            using (MySqlCommand command = new MySqlCommand("UPDATE alumnos SET foto = @foto WHERE clave_unica = @clave_unica", this.Connection))
            {
                command.Parameters.AddWithValue("@foto", foto);
                command.Parameters.AddWithValue("@clave_unica", claveUnica);
                this.Connection.Open();
                try
                {
                    return command.ExecuteNonQuery();
                }
                finally
                {
                    this.Connection.Close();
                }
            }
        }
    }
}
