/*
 * Turns a coupon-check JSON reply into a response body. Load decrypts the "value" string with
 * B1AES.AESDecrypt256 and splits it on '|' into six fields: result, account id, coupon type,
 * coupon code, item code and timestamp. Result is compared against the Result_ constants; it stays
 * FAIL when the payload does not have exactly six parts.
 */
using LitJson;

public class B1NanooCouponCheckResponseBody : B1IResponseBody
{
    public const string Result_Success = "SUCCESS";    
    public const string Result_Fail = "FAIL";
    public const string Result_Exist = "EXIST";
    public const string Result_Expired = "EXPIRED";
    public const string Result_InviteLimit = "INVITE_LIMIT";
    public const string Result_Limit = "LIMIT";

    public string Value;
    public string Result;
    public string AccountId;
    public string CouponType;
    public string CouponCode;
    public string ItemCode;
    public string Timestamp;

    public B1NanooCouponCheckResponseBody()
    {
    }

    public static B1NanooCouponCheckResponseBody Load(LitJson.JsonData json)
    {
		if (json == null)
			return null;

        // Unlike the receipt bodies, "value" is read with no ContainsKey check, so the reply must
        // contain it.
        string value = (string)json["value"];
        string decryptResult = B1AES.AESDecrypt256(value, "");
        B1DebugHelper.Log("B1NanooCouponCheckResponseBody : " + decryptResult);
        string[] words = decryptResult.Split('|');
        string result = Result_Fail;
        string accountId = string.Empty;
        string couponType = string.Empty;
        string couponCode = string.Empty;
        string itemCode = string.Empty;
        string timestamp = string.Empty;
        // Example: "EXIST|a|t|c|i|ts" splits into 6 words and sets Result to Result_Exist; a
        // payload with 5 or 7 parts leaves every field at its default.
        if(words.Length == 6)
        {
            result     = words[0];
            accountId  = words[1];
            couponType = words[2];
            couponCode = words[3];
            itemCode   = words[4];
            timestamp  = words[5];
        }

        B1NanooCouponCheckResponseBody body = new B1NanooCouponCheckResponseBody()
        {
            Value = value,
            Result = result,
            AccountId = accountId,
            CouponType = couponType,
            CouponCode = couponCode,
            ItemCode = itemCode,
            Timestamp = timestamp
        };

        return body;
    }
}
