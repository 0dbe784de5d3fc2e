/*
 * Bundles four pools (connections, maps, coordinate transforms and database commands) into one
 * object, each created empty by the constructor and replaceable through its setter.
 */
using Tordaria.Gis.RenderingServices;
using Tordaria.Gis.DataServices;
using Tordaria.Gis.RenderingServices.PlanarBase;
using Tordaria.Gis.ReferenceSystemServices.Transformations;

namespace Tordaria.Gis
{
    public class Document
    {
        #region поля

        protected DbConnectionPool _DbConnections;
        protected MapPool _maps;
        protected SRSTransformPool _transforms;
        protected DbCommandPool _cmds;

        #endregion поля

        #region конструкторы

        /// <summary>
        /// Every pool starts empty, so the getters return no null until a setter assigns one.
        /// </summary>
        public Document()
        {
            _DbConnections = new DbConnectionPool();
            _cmds = new DbCommandPool();
            _transforms = new SRSTransformPool();
            _maps = new MapPool();
        }
        #endregion конструкторы

        #region свойства
        /// <summary>
        /// The setter swaps the whole pool, and code holding the old instance keeps using it.
        /// </summary>
        public DbConnectionPool DbConnections
        {
            get { return _DbConnections; }
            set {  _DbConnections = value; }
        }

        public MapPool Maps
        {
            get { return _maps; }
            set {  _maps = value; }
        }

        /// <summary>
        /// Replacing Transforms drops the cached transforms along with the old pool.
        /// </summary>
        public SRSTransformPool Transforms
        {
            get { return _transforms; }
            set {  _transforms = value; }
        }

        public DbCommandPool DbCommands
        {
            get { return _cmds; }
            set {  _cmds = value; }
        }
        #endregion свойства
    }
}
