/*
 * Maps a numeric attribute value to a colour by interpolating between `LowColor` and `HighColor`
 * across the closed range `LowValue`..`HighValue`. The chosen `QuantificationType` yields a factor
 * k, and each ARGB channel is blended by k and clamped to a byte. Values that are not numeric, or
 * fall outside the range, get `Color.Transparent`.
 */
using System;
using System.Drawing;
using Tordaria.Gis.RenderingServices.PlanarBase;

namespace Tordaria.Gis.RenderingServices.GDIPlus
{
    public class ColorByQuantities : SmartStyleComponent
    {
        /// <summary>
        /// Scratch field overwritten on every `GetComponentByValue` call.
        /// </summary>
        protected double tmpVal;
        protected string _sourceAttributeName;
        protected QuantificationModelType _quantificationModel;
        protected double _highValue;
        protected double _lowValue;
        protected Color _lowColor;
        protected Color _highColor;

        public ColorByQuantities()
        {
        }

        public string SourceAttributeName
        {
            get
            {
                return _sourceAttributeName;
            }
            set
            {
                _sourceAttributeName = value;
            }
        }

        public virtual QuantificationModelType QuantificationType
        {
            get
            {
                return _quantificationModel;
            }
            set
            {
                _quantificationModel = value;
            }
        }

        public virtual double HighValue
        {
            get
            {
                return _highValue;
            }
            set
            {
                _highValue = value;
            }
        }

        public virtual double LowValue
        {
            get
            {
                return _lowValue;
            }
            set
            {
                _lowValue = value;
            }
        }

        public virtual Color LowColor
        {
            get
            {
                return _lowColor;
            }
            set
            {
                _lowColor = value;
            }
        }

        public virtual Color HighColor
        {
            get
            {
                return _highColor;
            }
            set
            {
                _highColor = value;
            }
        }

        public override object GetComponentByValue(object value)
        {
            try
            {
                tmpVal = Convert.ToDouble(value);
            }
            catch
            {
                return Color.Transparent;
            }

            // here we check whether current value is inside our grades
            if (!Contains(tmpVal))
                return Color.Transparent;
            // Returning early here also covers `LowValue == HighValue`. In that case every
            // contained value equals the low value, so the division by a zero spread below is
            // never reached.
            if (tmpVal == _lowValue)
                return _lowColor;

            var spread = _highValue - _lowValue;
            double k = 0;

            double intervalAmount;
            switch (_quantificationModel)
            {
                case QuantificationModelType.Linear:
                    // Example: low 0, high 100, value 25 gives k = 0.25. From black to white, red
                    // is round(255*0.25) = 64.
                    k = (tmpVal -_lowValue) / spread;
                    break;
                case QuantificationModelType.LinearSquare:
                    // Values below 1 are lifted to 1 before the low value is subtracted. With low
                    // 0, high 10 and value 5, k = 25/100 = 0.25. A spread of 1 or less returns the
                    // low colour.
                    intervalAmount = tmpVal;
                    if (intervalAmount < 1)
                        intervalAmount = 1;

                    if (spread > 1)
                    {
                        k = Math.Pow((double)(intervalAmount - _lowValue), 2) / Math.Pow((double)spread, 2);
                    }
                    else
                    {
                        return LowColor;
                    }
                    break;
                case QuantificationModelType.LinearLogar:
                    intervalAmount = tmpVal;
                    if (intervalAmount < 1)
                        intervalAmount = 1;
                    // With low 0, high 100 and value 10, k = ln 10 / ln 100 = 0.5. Both the spread
                    // and the offset must exceed 1 so the logarithms are positive; otherwise the
                    // low colour is returned. A model not handled by this switch leaves k at 0,
                    // which also yields the low colour.
                    if (spread > 1 & (double)(intervalAmount - _lowValue) > 1)
                    {
                        k = Math.Log(((double)intervalAmount - _lowValue)) / Math.Log((double)spread);
                    }
                    else
                    {
                        return LowColor;
                    }
                    break;
            }




            // Each channel moves from the low channel toward the high channel by fraction k.
            // `ByteRange` keeps the result in 0..255 even if k falls outside 0..1.
            int alpha = ByteRange(LowColor.A + Math.Round((HighColor.A - LowColor.A) * (k)));
            int red = ByteRange(LowColor.R + Math.Round((HighColor.R - LowColor.R) * (k))); ;
            int green = ByteRange(LowColor.G + Math.Round((HighColor.G - LowColor.G) * (k))); ;
            int blue = ByteRange(LowColor.B + Math.Round((HighColor.B - LowColor.B) * (k))); ;

            return Color.FromArgb(alpha, red, green, blue);
        }

        protected virtual bool Contains(double value)
        {
            // Both bounds are inclusive, and NaN fails both comparisons and is treated as outside.
            return value >= _lowValue & value <= _highValue;
        }

        /// <summary>
        /// Rounds to the nearest integer, then clamps, so 255.6 becomes 255 and -0.4 becomes 0.
        /// </summary>
        protected int ByteRange(double value)
        {
            int retval = (int)Math.Round(value);
            if (retval > 255)
                return 255;
            if (retval < 0)
                return 0;
            return retval;
        }
    }
}
