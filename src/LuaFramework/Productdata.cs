/*
 * Plain data holder grouping one purchase's JSON, token, signature, SKU, pack id and recipient.
 */
namespace LuaFramework
{
    public class Productdata
    {
        public string strJson;
        public string strToken;
        public string strSignature;
        public string strSku;
        public string strPackid;
        public string ToUser;
    }
}
