namespace renvaRia.Graphics
{
	/// <summary>
	/// How DrawManager joins a list of points.
	/// </summary>
	public enum PolygonMode
	{
		PointList,
		LineList,
		LineStrip,
		TriangleList,
		TriangleStrip,
		TriangleFan
	}
}
