/*
 * Data contracts for a JSON exchange. ApiServer serializes APIPostData as the request. APIRtnData
 * is the reply envelope, whose MsgData carries an encrypted payload. APIFCData is what that
 * payload parses into once decrypted. Every member is marked optional, so JSON fields that are
 * absent leave their properties unset.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
[DataContract]
public class APIPostData
{
    public APIPostData()
    {
        this.APPID=string.Empty;
        this.PWD=string.Empty;
        this.FcNum=string.Empty;
        this.Keys=string.Empty;
    }

    [DataMember(IsRequired = false)]
    public String APPID { get; set; }

    [DataMember(IsRequired = false)]
    public String PWD { get; set; }

    [DataMember(IsRequired = false)]
    public String FcNum { get; set; }

    [DataMember(IsRequired = false)]
    public String Keys { get; set; }
}

[Serializable]
[DataContract]
public class APIFCData
{
    /// <summary>
    /// These defaults apply only to objects built with new. DataContractJsonSerializer does not run
    /// the constructor when it deserializes, so a field missing from a reply stays null.
    /// </summary>
    public APIFCData() {
        FcNum=string.Empty;
        UserName="none";
        LastMileage="0";
        SurplusMileage="0";
    }

    [DataMember(IsRequired = false)]
    public String FcNum  { get; set; }

    [DataMember(IsRequired = false)]
    public String UserName  { get; set; }

    [DataMember(IsRequired = false)]
    public String LastMileage  { get; set; }

    [DataMember(IsRequired = false)]
    public String SurplusMileage  { get; set; }

}

[DataContract]
public class APIRtnData
{
    [DataMember(IsRequired = false)]
    public String MsgCode { get; set; }

    [DataMember(IsRequired = false)]
    public String MsgContent { get; set; }

    [DataMember(IsRequired = false)]
    public String MsgData { get; set; }

    [DataMember(IsRequired = false)]
    public String MsgParam { get; set; }

}
