/*
 * Converts a latitude and longitude given in cycles, plus a radius, into a Cartesian Vector3 whose
 * Y axis runs through the poles.
 */
using VL.Lib.Primitive;

namespace _CoreLibBasics_._3D.Obsolete
{
	[System.Serializable]
	[VL.Core.Element(TracingId = 23860)]
	public static class _Operations_
	{
        public static Xenko.Core.Mathematics.Vector3 FromGeographic_Old(float Latitude_In, float Longitude_In, float Radius_In)
        {
            var Latitude_rad = Latitude_In.CyclesToRadians();
            var Radius_lat = (Latitude_rad.Cos()) * Radius_In;

            var Longitude_rad = Longitude_In.CyclesToRadians();
            var output_x = Radius_lat * Longitude_rad.Sin();

            var Radius_long = Latitude_rad.Sin() * Radius_In;

            var output_z = -(Radius_lat * Longitude_rad.Cos());

            // Example: latitude 0, longitude 0 and radius 1 give (0, 0, -1); longitude 0.25 gives
            // (1, 0, about 0); latitude 0.25 gives (about 0, 1, about 0).
            return new Xenko.Core.Mathematics.Vector3(output_x, Radius_long, output_z);
        }
    }
}
