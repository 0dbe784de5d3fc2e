namespace Tordaria.Gis.Drawing.GDIPlus
{
    using System;
    using System.Drawing;

    using Tordaria.Gis.RenderingServices.PlanarBase;

    /// <summary>
    /// Smart Style component to color values by quantities
    /// </summary>
    public class ColorByQuantities : SmartStyleComponent
    {
        /// <summary>
        /// Auxiliar field for calculations.
        /// </summary>
        protected double tmpVal;

        /// <summary>
        /// Model of quantification used.
        /// </summary>
        protected QuantificationModelType _quantificationModel;

        /// <summary>
        /// Upper bound of the interval.
        /// </summary>
        protected double _highValue;

        /// <summary>
        /// Lower band of the interval.
        /// </summary>
        protected double _lowValue;

        /// <summary>
        /// Color to represent lowValue.
        /// </summary>
        protected Color _lowColor;

        /// <summary>
        /// Color to represent highValue.
        /// </summary>
        protected Color _highColor;

        /// <summary>
        /// Initializes a new instance of the ColorByQuantities class.
        /// </summary>
        public ColorByQuantities()
        {
        }

        /// <summary>
        /// Gets or sets the quantification model used to calculate the color for a given value. The quantification model could be one of the following: Linear, Exponential or Logarithmic.
        /// </summary>
        public virtual QuantificationModelType QuantificationType
        {
            get { return _quantificationModel; }
            set { _quantificationModel = value; }
        }

        /// <summary>
        /// Gets or sets the high value of the interval of values.
        /// </summary>
        public virtual double HighValue
        {
            get { return _highValue; }
            set { _highValue = value; }
        }

        /// <summary>
        /// Gets or sets the low value of the interval.
        /// </summary>
        public virtual double LowValue
        {
            get { return _lowValue; }
            set { _lowValue = value; }
        }

        /// <summary>
        /// Gets or sets the color used to represent lowValue.
        /// </summary>
        public virtual Color LowColor
        {
            get { return _lowColor; }
            set { _lowColor = value; }
        }

        /// <summary>
        /// Gets or sets the color used to represent highValue.
        /// </summary>
        public virtual Color HighColor
        {
            get { return _highColor; }
            set { _highColor = value; }
        }

        #region Methods

        #region Public Methods

        /// <summary>
        /// Search for the color that represents the given value.
        /// </summary>
        /// <param name="value">the given value</param>
        /// <returns>the color that represents the given value</returns>
        public override object GetComponentByValue(object value)
        {
            try
            {
                // Values that cannot be converted, such as non-numeric strings, fall through to
                // transparent. A null value converts to 0.
                tmpVal = Convert.ToDouble(value);
            }
            catch
            {
                return Color.Transparent;
            }

            double dif, fraction, valuedif;
            int A, R, G, B;

            // The interval is closed at both ends, and values outside it are transparent.
            Boolean contains = this.Contains(tmpVal);

            if (!contains) return Color.Transparent;

            // Returning early here keeps the log and square models away from a zero difference
            // when the value equals the low bound.
            if (tmpVal == _lowValue)
                return _lowColor;

            // When low equals high, every contained value equals low and has already returned, so
            // this is never zero below.
            dif = _highValue - _lowValue; //diferencia entre los límites.
            fraction = 0;

            switch (_quantificationModel)
            {
                case QuantificationModelType.Linear:
                    // Linear blend. Example: low 0, high 10, value 5 gives fraction 0.5.
                    fraction = (tmpVal - _lowValue) / dif;
                    break;
                case QuantificationModelType.Exponential:

                    // Values below 1 are raised to 1 before the blend, so the measured distance is
                    // from max(value, 1).
                    valuedif = tmpVal;
                    if (valuedif < 1) valuedif = 1;

                    if (dif > 1)
                    {
                        // Squared blend. Example: low 0, high 10, value 5 gives 25/100 = 0.25,
                        // which biases colours toward low.
                        fraction = (Math.Pow(valuedif - _lowValue, 2)) / (Math.Pow(dif, 2));
                    }
                    else //Si los valores son menores que 1
                    {
                        // A range no wider than 1 paints everything with the low colour.
                        return this.LowColor;
                    }
                    break;
                case QuantificationModelType.Logarithmic:

                    valuedif = tmpVal;
                    if (valuedif < 1) valuedif = 1;

                    // Both logarithms must exceed log 1 = 0, which avoids a zero or negative
                    // divisor.
                    if (dif > 1 && (valuedif - _lowValue) > 1)
                    {
                        // Log blend. Example: low 0, high 100, value 10 gives log10/log100 = 0.5.
                        fraction = Math.Log(valuedif - _lowValue) / Math.Log(dif);
                    }
                    else // Si el valor minimo es menor o igual a 1, calcular un logaritmo para todos los valores en que queda # / log 2, equivale a asignar a todos el mismo color: LowColor
                    {
                        return this.LowColor;
                    }
                    break;
            }

            //Interpolar entre this._lowColor y this._highColor.
            A = this.ByteRange(LowColor.A + Math.Round((HighColor.A - LowColor.A) * fraction));
            // Each channel is linearly interpolated with the shared fraction, then clamped because
            // the fraction can exceed 1 or go negative after clamping the value to 1.
            R = this.ByteRange(LowColor.R + Math.Round((HighColor.R - LowColor.R) * fraction));
            G = this.ByteRange(LowColor.G + Math.Round((HighColor.G - LowColor.G) * fraction));
            B = this.ByteRange(LowColor.B + Math.Round((HighColor.B - LowColor.B) * fraction));

            //Colocar el argumento de la transparencia en función de la escala.
            return Color.FromArgb(A, R, G, B);
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Help method to evaluate the containment of value in the interval.
        /// </summary>
        /// <param name="value">given value</param>
        /// <returns>True if contains, otherwise, false</returns>
        protected virtual bool Contains(double value)
        {
            return (value >= _lowValue && value <= _highValue) ? true : false;
        }

        /// <summary>
        /// Help method to keep the value of one ARGB color component int the valid Byte rank.
        /// </summary>
        /// <param name="value">color class</param>
        /// <returns>the given color class within valid byte range</returns>
        protected int ByteRange(double value)
        {
            // Round before clamping, so 255.4 becomes 255 and -0.4 becomes 0.
            int c = (int)Math.Round(value);
            if (c > 255)
            {
                return 255;
            }

            if (c < 0)
            {
                return 0;
            }

            return c;
        }

        #endregion Protected Methods
        #endregion
    }
}
