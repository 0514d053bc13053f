/*
 * Stores a user's company id and session token as a SQLite row.
 */
namespace ALRIREL.Vista
{
    public class Credenciales
    {
        /// <summary>
        /// Keyed by user, so one row per user id.
        /// </summary>
        [SQLite.PrimaryKey]
        public int user { get; set; }
        public int idEmpresa { get; set; }
        public string tokenSesion { get; set; }

    }

}
