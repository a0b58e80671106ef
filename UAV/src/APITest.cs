/*
 * Builds a request for the given identifier with fixed credentials and key, posts it to the
 * FlightServiceUrl app setting or a built-in default URL, and returns the decoded record, or null
 * on any failure.
 */
using System;
using System.Windows;

public class ApiTest
{
  /// <summary>
  /// 通过API接口向服务器获取信息
  /// </summary>
  /// <param name="fmuid"></param>
  /// <returns></returns>
  public APIFCData getUserMessageByFmuId(string fmuid="11111")
  {
    try
    {
      APIPostData postData = new APIPostData();
      postData.APPID = "dataapi@flightservice.example";
      postData.PWD = "<PASSWORD>";
      postData.FcNum = fmuid;
      postData.Keys = "XXXX";

      APIFCData fcData;
      //正式服务
      fcData = ApiServer.GetFCDataFromServerByPost(System.Configuration.ConfigurationManager.AppSettings["FlightServiceUrl"] ?? "http://www.flightservice.example/UAVServer/api/FcDataApi.aspx", postData);
      return fcData;
    }
    catch (Exception)
    {
      return null;
    }
  }
}
