// Stand-in for Stan's Assets Android Native (AN_InAppClient): the Google Play billing client.
public interface AN_InAppClient
{
	bool IsInventoryLoaded { get; }

	AndroidInventory Inventory { get; }

	void Connect();

	void RetrieveProducDetails();

	void Purchase(string SKU);

	void Purchase(string SKU, string DeveloperPayload);

	void Consume(string SKU);
}
