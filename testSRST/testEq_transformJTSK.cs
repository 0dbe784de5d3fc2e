/*
 * Converts a projected X,Y pair into latitude and longitude in degrees by way of polar coordinates
 * on a cone, then a sphere, then a latitude series. The result is written back into the same
 * coordinate object.
 */
using System;
using Tordaria.Gis.Geometry.Support;








namespace testSRST
{

    public class testEqTransformjtsk
    {


        private static double alfa = 1.000597498372;
        private static double u0 = 49.4599572917;
        private static double fi0 = 49.5;
        private static double Uk = 1.0421685638532243;
        private static double Vk = 0.7422081354332598;
        private static double n = 0.97992470462;
        private static double ro0 = 1298039.00462;


        public static ICoordinate jtsk2Bessel(ICoordinate coord)
        {
            // For the sample point in testMe, ro is about 1,384,345, so ro0/ro is about 0.938 and
            // theta comes out near 0.936.
            double ro = Math.Sqrt(coord.X * coord.X + coord.Y * coord.Y);
            // With X zero, Y/X is infinite and Atan gives ±π/2; with X and Y both zero, ro is zero
            // and ro0/ro is infinite.
            double epsilon = Math.Atan(coord.Y / coord.X);
            double D = Math.Tan(1.4704398948052224);
            var temp = ro0 / ro;
            double theta = Math.Pow(temp, (1 / n));
            double psi = 2 * (Math.Atan(D * theta) - 0.7853981633974483);
            double DA = epsilon / n;
            double SFI = Math.Asin(Math.Sin(psi) * Math.Sin(Uk) - Math.Cos(psi) * Math.Cos(Uk) * Math.Cos(DA));
            double SDA = Vk - Math.Asin(Math.Cos(psi) * Math.Sin(DA) / Math.Cos(SFI));
            double SFI_d = SFI * 180.0f / Math.PI - u0;

            coord.X = fi0 + 1.001416022789 * SFI_d - 0.00008687150417 * (SFI_d * SFI_d) + 0.0000001670197 * Math.Pow(SFI_d, 3.0f) + 0.00000001175089 * Math.Pow(SFI_d, 4.0f);
            coord.Y = ((SDA * 180.0f / Math.PI) / alfa);

            return coord;
        }


        public static void testMe()
        {

            PointD P;
            P = new PointD();
            P.Y = 504691.675;
            P.X = 1289068.724;
            // The cast holds because jtsk2Bessel returns the same object it was given.
            P = (PointD)jtsk2Bessel(P);
        }
    }
}
