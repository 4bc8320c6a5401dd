// Stand-in for the SCD engine's type library (TER_scd): only the configuration states the program uses.
namespace TER_scd
{
	public enum TER_SCD_CONFIG_STATE
	{
		SCD_CONFIG_STATE_ACTIVE,
		SCD_CONFIG_STATE_INACTIVE,
		SCD_CONFIG_STATE_EXCLUDE
	}
}
