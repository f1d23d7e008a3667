/*
 * Turns a receipt-validation JSON reply into a response body. Load reads the "value" string,
 * decrypts it with B1AES.AESDecrypt256 and splits the plain text on '|' into Result, AccountId,
 * Environment and TimeStamp. "message" and the nested "data" fields are read only inside the
 * "value" branch. A field that is missing or not parsed keeps an empty string, and Result keeps
 * Result_Fail, so a caller can test Result against Result_Success.
 */
using LitJson;

public class B1NanooAndroidReceiptValidatorResponseBody : B1IResponseBody
{
    public const string Result_Success = "SUCCESS";
    public const string Result_Fail = "Fail";
    public const string Environment_Dev = "DEVELOPMENT";
    public const string Environment_Prod = "PRODUCTION";

    public string Value;
    public string Message;
    public string Data_PackageName;
    public string Data_ProductId;

    //복호화 데이터
    public string Result;
    public string AccountId;
    public string Environment;
    public string TimeStamp;

    public B1NanooAndroidReceiptValidatorResponseBody()
    {
    }

    /// <summary>
    /// Returns null only for a null json; any other input yields a body, even one with no "value"
    /// key, in which case every field keeps its default.
    /// </summary>
    public static B1NanooAndroidReceiptValidatorResponseBody Load(JsonData json)
    {
        if (json == null)
            return null;

        string value = string.Empty;
        string message = string.Empty;

        string package_name = string.Empty;
        string product_id = string.Empty;

        // Starts as Result_Fail so that a missing "value" or a payload that does not split into
        // four parts reads as a failure.
        string result = Result_Fail;
        string accountId = string.Empty;
        string environment = string.Empty;
        string timestamp = string.Empty;

        if (json.ContainsKey("value"))
        {
            value = (string)json["value"];
            string decryptResult = B1AES.AESDecrypt256(value, "");
            B1DebugHelper.Log("B1NanooAndroidReceiptValidatorResponseBody : " + decryptResult);
            // Example: a payload of "SUCCESS|id|PRODUCTION|ts" gives 4 words and fills all four
            // fields; 3 or 5 parts leave them at their defaults.
            string[] words = decryptResult.Split('|');
            if (words.Length == 4)
            {
                result = words[0];
                accountId = words[1];
                environment = words[2];
                timestamp = words[3];
            }

            // The extra null check skips a key that is present but holds JSON null, so Message
            // stays empty instead of being cast from null.
            if (json.ContainsKey("message") && json["message"] != null)
            {
                message = (string)json["message"];
            }

            // These keys are nested under "data", and both stay empty unless the object and each
            // key exist.
            if (json.ContainsKey("data"))
            {
                JsonData subjson = json["data"];
                if (subjson != null)
                {
                    if (subjson.ContainsKey("package_name"))
                    {
                        package_name = (string)subjson["package_name"];
                    }

                    if (subjson.ContainsKey("product_id"))
                    {
                        product_id = (string)subjson["product_id"];
                    }
                }
            }
        }
        B1NanooAndroidReceiptValidatorResponseBody body = new B1NanooAndroidReceiptValidatorResponseBody() {

            Value = value,
            Message = message,
            Data_PackageName = package_name,
            Data_ProductId = product_id,
            Result = result,
            AccountId = accountId,
            Environment = environment,
            TimeStamp = timestamp
        };

        return body;
    }
}
