namespace NoahNetworkTool
{
	/// <summary>
	/// The client core as NetworkTest holds it (icc). No part names its members; the tests reach
	/// the client service through INoahClient.
	/// </summary>
	interface IClientCore
	{
	}
}
