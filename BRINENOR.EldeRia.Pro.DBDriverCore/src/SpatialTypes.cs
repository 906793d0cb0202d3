namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// .NET type standing for a spatial geometry value (any geometry type). Drivers map it to their spatial DB types in their .NET to DB type conversions and
	/// type arrays; it only serves as a type, it holds no data.
	/// </summary>
	public class SpatialGeometry
	{
	}


	/// <summary>
	/// .NET type standing for a spatial geography value (geometry on an ellipsoid). Drivers map it to their spatial DB types in their .NET to DB type conversions and
	/// type arrays; it only serves as a type, it holds no data.
	/// </summary>
	public class SpatialGeography
	{
	}


	/// <summary>
	/// .NET type standing for a spatial collection of geometries. Drivers map it to their spatial DB types in their .NET to DB type conversions and
	/// type arrays; it only serves as a type, it holds no data.
	/// </summary>
	public class SpatialGeometryCollection
	{
	}


	/// <summary>
	/// .NET type standing for a spatial line string. Drivers map it to their spatial DB types in their .NET to DB type conversions and
	/// type arrays; it only serves as a type, it holds no data.
	/// </summary>
	public class SpatialLineString
	{
	}


	/// <summary>
	/// .NET type standing for a spatial collection of line strings. Drivers map it to their spatial DB types in their .NET to DB type conversions and
	/// type arrays; it only serves as a type, it holds no data.
	/// </summary>
	public class SpatialMultiLineString
	{
	}


	/// <summary>
	/// .NET type standing for a spatial collection of points. Drivers map it to their spatial DB types in their .NET to DB type conversions and
	/// type arrays; it only serves as a type, it holds no data.
	/// </summary>
	public class SpatialMultiPoint
	{
	}


	/// <summary>
	/// .NET type standing for a spatial collection of polygons. Drivers map it to their spatial DB types in their .NET to DB type conversions and
	/// type arrays; it only serves as a type, it holds no data.
	/// </summary>
	public class SpatialMultiPolygon
	{
	}


	/// <summary>
	/// .NET type standing for a spatial point. Drivers map it to their spatial DB types in their .NET to DB type conversions and
	/// type arrays; it only serves as a type, it holds no data.
	/// </summary>
	public class SpatialPoint
	{
	}


	/// <summary>
	/// .NET type standing for a spatial polygon. Drivers map it to their spatial DB types in their .NET to DB type conversions and
	/// type arrays; it only serves as a type, it holds no data.
	/// </summary>
	public class SpatialPolygon
	{
	}
}
