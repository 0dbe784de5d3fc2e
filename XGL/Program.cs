/*
 * Builds a 3D point, writes it to Ingr binary and reads it back, reading X through index 0, then
 * builds an arc from two endpoints, a normal and a radius.
 */
using System;

namespace XGL
{
	static class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
			pointGeometry oPoint = new pointGeometry(10, 20, 30);
			double dTest = oPoint.origin.Y;

			ingrGeometryFactory oFactory = new ingrGeometryFactory();
			byte[] sTesting = oFactory.geometryToBinary(oPoint);
			oPoint = (pointGeometry)oFactory.binaryToPoint(ref sTesting);
			dTest = oPoint.origin[0].X;


			arcGeometry oArc = new arcGeometry(10, 10, 0, 20, 20, 0, 0, 0, 1, 15);
		}
	}
}
