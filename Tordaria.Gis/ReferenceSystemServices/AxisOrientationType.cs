namespace Tordaria.Gis.ReferenceSystemServices
{
    /// <summary>
    /// Stored as short. Values run from Other = 0 to Down = 6 in declaration order, so inserting a
    /// member shifts every number after it and breaks stored values.
    /// </summary>
    public enum AxisOrientationType: short
    {
        /// <summary>
        /// Undefined.
        /// </summary>
        Other = 0,
        /// <summary>
        /// Axis positive direction is towards North.
        /// y Axis usually.
        /// </summary>
        North,
        /// <summary>
        /// Axis positive direction is towards South.
        /// 
        /// </summary>
        South,
        /// <summary>
        /// Axis positive direction is towards East.
        /// x Axis usually
        /// </summary>
        East,
        /// <summary>
        /// Axis positive direction is towards West.
        /// </summary>
        West,
        /// <summary>
        /// Axis positive direction is towards Up. In elevations.
        /// </summary>
        Up,
        /// <summary>
        /// Axis positive direction is towards Down. In elevations.
        /// </summary>
        Down
    }
}
