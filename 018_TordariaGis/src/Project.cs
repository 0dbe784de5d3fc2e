/*
 * Groups a project's connection, command and map pools. The constructor creates each pool empty,
 * and the setters can replace any pool wholesale.
 */
using Tordaria.Gis.DataServices;
using Tordaria.Gis.RenderingServices.PlanarBase;

namespace Tordaria.Gis
{
    public class Project
    {
        protected DbConnectionPool _DbConnections;
        protected MapPool _maps;
        protected DbCommandPool _cmds;

        public Project()
        {
            _DbConnections = new DbConnectionPool();
            _cmds = new DbCommandPool();
            _maps = new MapPool();
        }

		/// <summary>
		/// The public get and set let XamlReader and XamlWriter in SystemEnvironment fill and save
		/// this pool.
		/// </summary>
		public DbConnectionPool DbConnections
        {
            get { return _DbConnections; }
            set { _DbConnections = value; }
        }

		public MapPool Maps
        {
            get { return _maps; }
            set { _maps = value; }
        }

		public DbCommandPool DbCommands
        {
            get { return _cmds;}
            set { _cmds = value; }
        }
    }
}
