using System.Collections;

namespace SCDVisualization.SCDModel
{
	/// <summary>
	/// Crude column as the simulation grid reads it.
	/// </summary>
	public interface ISimulationCrudeColumn
	{
		string Name { get; }
		int NumPureProds { get; }
		ArrayList PureProducts { get; }
		ArrayList ProductCuts { get; }
	}

	/// <summary>
	/// Product cut as the simulation grid reads it.
	/// </summary>
	public interface ISimulationProductCut
	{
		string Name { get; }
		double EcpValue { get; }
		double EcpValueLo { get; }
		double EcpValueUp { get; }
		double SitopValue { get; }
		double SibotValue { get; }
		double EcpOffsetValue { get; }
		double YieldValue { get; }
		double SpgValue { get; }
		/// <summary>
		/// Property name to ISimulationData.
		/// </summary>
		Hashtable PropertyValues { get; }
	}

	/// <summary>
	/// Pure product as the simulation grid reads it.
	/// </summary>
	public interface ISimulationPureProduct
	{
		double YieldValue { get; }
	}

	/// <summary>
	/// One simulated value, a boxed double.
	/// </summary>
	public interface ISimulationData
	{
		object DataValue { get; }
	}
}
