/*
 * Holds the state and unique id of a purchase reply. Load reads both keys with no presence check,
 * and callers compare State with State_Sucess.
 */
using LitJson;

public class B1NanooPurchaseResponseBody : B1IResponseBody
{
    public const string State_Sucess = "SUCCESS";

    public string State;
    public string UniqueId;

    public B1NanooPurchaseResponseBody()
    {
    }

    public static B1NanooPurchaseResponseBody Load(JsonData json)
    {
        if (json == null)
            return null;

        // Both keys are read directly, so the reply must contain "state" and "unique_id".
        string state = (string)json["state"];
        string uid = (string)json["unique_id"];

        B1NanooPurchaseResponseBody body = new B1NanooPurchaseResponseBody()
        {
            State = state,
            UniqueId = uid
        };

        return body;
    }
}
