/*
 * Holds a three-component vector of doubles. It can be built empty, from three values, or by
 * reading three doubles out of a byte buffer. It implements IVector and adds setters for each
 * component.
 */
namespace Tordaria.Gis.Geometry.Support
{
    public class Vector : IVector
    {
        protected double dI;
        protected double dJ;
        protected double dK;

        public Vector()
        {
        }

        public Vector(double I, double J, double K)
        {
            this.dI = I;
            this.dJ = J;
            this.dK = K;
        }

        /// <summary>
        /// Reads 24 bytes from BeginOfCoords as three machine-order doubles in I, J, K order. Only
        /// the start index is bounds-checked, so the buffer must hold BeginOfCoords + 24 bytes.
        /// </summary>
        public unsafe Vector(ref byte[] vData, int BeginOfCoords)
        {
            fixed (byte* pvData = &vData[BeginOfCoords])
            {
                double* p = (double*)pvData;
                this.dI = *p++;
                this.dJ = *p++;
                this.dK = *p;
            }
        }

        public double I
        {
            get
            {
                return dI;
            }
            set
            {
                dI = value;
            }
        }

        public double J
        {
            get
            {
                return dJ;
            }
            set
            {
                dJ = value;
            }
        }

        public double K
        {
            get
            {
                return dK;
            }
            set
            {
                dK = value;
            }
        }

        public override string ToString()
        {
            // The text is the full type name followed by the components, for example
            // "Tordaria.Gis.Geometry.Support.Vector{1;2;3}".
            return base.ToString() + "{" + dI + ";" + dJ + ";" + dK + "}";
        }
    }
}
