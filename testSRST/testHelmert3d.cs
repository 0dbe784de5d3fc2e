/*
 * Moves a latitude/longitude point in degrees from one ellipsoid to another. It converts to
 * geocentric X,Y,Z on the source ellipsoid (a, e2), applies a scaled shift by pos, then recovers
 * latitude on the target ellipsoid (A, E2) by fixed-point iteration.
 */
using System;
using Tordaria.Gis.Geometry.Support;
namespace testSRST
{
    class testEqHelmert3d
    {
        public void Tran3D(Coordinate P, Vector rot, Vector pos, double m, double a, double e2, double A, double E2, double E22)
        {
            Coordinate res = new Coordinate();
            double v;
            double H;
            Coordinate cs = new Coordinate();
            Coordinate cs2 = new Coordinate();

            // With every rot component zero, the rotation terms below add nothing, so cs2 is cs
            // scaled by 1 + m plus pos.
            rot.I = rot.I * 0;
            rot.J = rot.J * 0;
            rot.K = rot.K * 0;
            // Converts degrees to radians in place before the result is written back into P.
            P.X = P.X / (180 / Math.PI);
            P.Y = P.Y / (180 / Math.PI);
            H = Math.Sqrt(1 - e2 * Math.Pow(Math.Sin(P.X), 2));
            v = a / H;
            // Ellipsoid height is fixed at 230 for every point, and the height after the shift is
            // not returned.
            double h = 230;

            cs.X = (v + h) * Math.Cos(P.X) * Math.Cos(P.Y);
            cs.Y = (v + h) * Math.Cos(P.X) * Math.Sin(P.Y);
            cs.Z = (v * (1 - e2) + h) * Math.Sin(P.X);
            cs2.X = (1 + m) * (cs.X + rot.K * cs.Y - rot.J * cs.Z) + pos.I;
            cs2.Y = (1 + m) * (-rot.K * cs.X + cs.Y + rot.I * cs.Z) + pos.J;
            cs2.Z = (1 + m) * (rot.J * cs.X - rot.I * cs.Y + cs.Z) + pos.K;
            res.Y = Math.Atan2(cs2.Y, cs2.X) * (180 / Math.PI);
            // E22 is used only for this first latitude estimate; the loop then refines it six
            // times (j from 0 to 5) using the target prime-vertical radius v.
            res.X = Math.Atan(cs2.Z * (1 + E22) / Math.Sqrt(cs2.X * cs2.X + cs2.Y * cs2.Y));
            H = Math.Sqrt(1 - E2 * Math.Pow(Math.Sin(res.X), 2));
            v = A / H;
            int j;
            for (j = 0; j <= 5; j++)
            {
                res.X = Math.Atan((cs2.Z + v * E2 * Math.Sin(res.X)) / Math.Sqrt(cs2.X * cs2.X + cs2.Y * cs2.Y));
                H = Math.Sqrt(1 - E2 * Math.Pow(Math.Sin(res.X), 2));
                v = A / H;
            }
            res.X = res.X * (180 / Math.PI);
            // Copies the result into the caller's point.
            P.X = res.X;
            P.Y = res.Y;
        }
    }
}
