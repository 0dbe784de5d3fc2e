using System;

namespace Tordaria.Gis.Imaging.Tiff
{
    public class Rational
    {
        private int _numerator;
        private int _denominator;

        public Rational(int numerator, int denominator)
        {
            if(denominator == 0)
                throw new ArgumentException("A zero denominator is not allowed.");

            _numerator = numerator;
            _denominator = denominator;
        }

        /** Return the denominator. */
        public int Denominator
        {
            get { return _denominator; }
        }

        /** Return the quotient of numerator and denominator as a double. */
        public double getAsDouble()
        {
            return (double)_numerator/_denominator;
        }

        /** Return the quotient of numerator and denominator as a float. */
        public float getAsFloat()
        {
            return (float)_numerator/_denominator;
        }

        /** Return the numerator. */
        public int Numerator
        {
            get { return _numerator; }
        }
    }
}
