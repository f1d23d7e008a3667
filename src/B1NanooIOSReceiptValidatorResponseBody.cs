/*
 * Maps an iOS receipt-validation JSON reply to a body by reading plain top-level keys, with no
 * decryption step. Each key is optional: strings default to empty, and Timestamp and ErrorCode
 * default to -1. The optional "error" object supplies Message and ErrorCode, so a caller can tell
 * a rejected receipt from a missing field.
 */
using LitJson;

public class B1NanooIOSReceiptValidatorResponseBody : B1IResponseBody
{
    /// <summary>
    /// These values are lowercase, unlike the uppercase values of the Android body, so Result must
    /// be compared with this class's constants.
    /// </summary>
    public const string Result_Success = "success";
    public const string Result_Fail = "fail";
    public const string Environment_Dev = "DEVELOPMENT";
    public const string Environment_Prod = "PRODUCTION";

    public string Result;
    public string ProductId;
    public int Timestamp;
    public string Hash;
    /// <summary>
    /// Load always overwrites this value, with -1 when the reply has no error code.
    /// </summary>
    public int ErrorCode = -1;

    public string Message;

    public B1NanooIOSReceiptValidatorResponseBody()
    {
    }

    public static B1NanooIOSReceiptValidatorResponseBody Load(LitJson.JsonData json)
    {
        if (json == null)
            return null;

        string result = string.Empty;
        string productId = string.Empty;
        int timestamp = -1;
        string hash = string.Empty;
        string message = string.Empty;
        int errorCode = -1;

        if (json.ContainsKey("result"))
        {
            result = (string)json["result"];
        }

        if (json.ContainsKey("product_id"))
        {
            productId = (string)json["product_id"];
        }

        if (json.ContainsKey("timestamp"))
        {
            // The LitJson cast to int expects the number to be stored as an int; a value that is
            // not held as an int is rejected by the cast.
            timestamp = (int)json["timestamp"];
        }

        if (json.ContainsKey("hash"))
        {
            hash = (string)json["hash"];
        }

        // Example: {"error":{"code":21002}} sets ErrorCode to 21002 and leaves Message empty.
        if(json.ContainsKey("error"))
        {
            JsonData error = json["error"];
            if (error.ContainsKey("message"))
            {
                message = (string)error["message"];
            }

            if(error.ContainsKey("code"))
            {
                errorCode = (int)error["code"];
            }
        }

        B1NanooIOSReceiptValidatorResponseBody body = new B1NanooIOSReceiptValidatorResponseBody() {

            Result = result,
            ProductId = productId,
            Timestamp = timestamp,
            Hash = hash,
            ErrorCode = errorCode,
            Message = message
        };
        
        return body;
    }
}
