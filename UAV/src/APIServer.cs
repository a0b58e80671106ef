/*
 * Fetches a record from a server over HTTP. The request object is serialized to JSON and posted as
 * the body. The reply is parsed into an envelope whose code is checked before its data field is
 * DES-decrypted with the caller's key and parsed again. ClientGetDataFromPost writes the body and
 * hands the same request to GetResponseData, which reads and trims the reply text. DESEncrypt and
 * DESDecrypt are inverses over UTF-16 text and Base64, and the HTTP and cipher stages wrap
 * failures in a new exception with the original as its inner exception.
 */
using System;
using System.Text;
using System.Net;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;

public static class ApiServer
{
    /// <summary>
    /// 通过API向服务器获取飞控信息
    /// </summary>
    /// <param name="mPostUrl">地址</param>
    /// <param name="mPostData">数据</param>
    /// <returns>飞控信息类型</returns>
    public static APIFCData GetFCDataFromServerByPost(string mPostUrl, APIPostData mPostData)
    {
        // Every failure reaches the caller, whether it is a non-success code, a network error or a
        // bad key; the catch only rethrows.
        try
        {
            string strJson = ToJson(mPostData);
            string reaJson = ApiServer.ClientGetDataFromPost(mPostUrl, strJson, Encoding.UTF8);
            APIRtnData reaPostData = (APIRtnData)ApiServer.FromJson(reaJson, typeof(APIRtnData));
            
            // If a reply has no MsgCode, it stays null and this comparison throws
            // NullReferenceException instead of carrying the server's message.
            if (!reaPostData.MsgCode.Equals("success"))
            {
                throw new Exception(reaPostData.MsgContent);
            }

            // The Keys value sent in the request is also the decryption key here, so MsgData must
            // have been encrypted with that same key.
            string reaData = ApiServer.DESDecrypt(reaPostData.MsgData,mPostData.Keys);

            APIFCData reaFCData = (APIFCData)ApiServer.FromJson(reaData, typeof(APIFCData));

            return reaFCData;
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    public static string ToJson(object obj)
    {
        // The serializer is built for the runtime type, so a derived object is written with its
        // own members. The bytes are decoded as UTF-8, which is the encoding this serializer
        // writes.
        DataContractJsonSerializer serializer = new DataContractJsonSerializer(obj.GetType());
        MemoryStream stream = new MemoryStream();
        serializer.WriteObject(stream, obj);

        string jsonString = Encoding.UTF8.GetString(stream.ToArray());
        stream.Close();

        return jsonString;
    }

    public static object FromJson(string strJson, Type objType)
    {
        DataContractJsonSerializer serializer = new DataContractJsonSerializer(objType);
        // The text is re-encoded as UTF-8 before parsing, and the caller must cast the returned
        // object to objType.
        MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(strJson));

        return serializer.ReadObject(stream);
    }

    public static string ClientGetDataFromPost(string mPostUrl, string mParamData,Encoding mDataEncode)
    {
        //转换输入参数的编码类型，获取bytep[]数组  
        byte[] byteArray = mDataEncode.GetBytes(mParamData);

        //初始化新的webRequst  
        //1. 创建httpWebRequest对象  
        HttpWebRequest webRequest = null;
        try
        {
            // An invalid or relative URL fails here and is wrapped with a message for the
            // request-building stage.
            webRequest=(HttpWebRequest)HttpWebRequest.Create(new Uri(mPostUrl));
        }
        catch (Exception ex)
        {
            throw new Exception("建立页面请求时发生错误！", ex);
        }

        //2. 初始化HttpWebRequest对象  
        webRequest.Method = "POST";
        webRequest.KeepAlive = false;
        webRequest.ContentType = "application/x-www-form-urlencoded";
        // ContentLength must equal the byte count written below, not the string length. For
        // example, two Chinese characters in UTF-8 take 6 bytes.
        webRequest.ContentLength = byteArray.Length;

        //3. 附加要POST给服务器的数据到HttpWebRequest对象(附加POST数据的过程比较特殊，它并没有提供一个属性给用户存取，  
        //需要通过HttpWebRequest.GetRequestStream()方法来获取流，再进行写入操作)  
        Stream newStream = null;
        try
        {
            //获取用于写入HttpWebRequest的 Stream 对象  
            newStream=  webRequest.GetRequestStream();

            //将请求数据写入流  
            newStream.Write(byteArray, 0, byteArray.Length);
        }
        catch (Exception ex)
        {
            throw new Exception("发送POST数据时发生错误！", ex);
        }
        finally
        {
            // 关闭流  
            if (newStream != null)
            {
                // The request stream is closed before GetResponseData asks for the response, and
                // HttpWebRequest needs that to finish sending the body.
                newStream.Flush();
                newStream.Close();
                newStream.Dispose();
            }
        }

        return ApiServer.GetResponseData(webRequest, mDataEncode);
    }

    public static string GetResponseData(HttpWebRequest webRequest, Encoding mDataEncode)
    {
        //初始化HttpWebRequest资源  
        Encoding mCode = (mDataEncode == null ? Encoding.UTF8 : mDataEncode);

        //用于获取可写入 Internet 资源的响应  
        HttpWebResponse webResponse = null;
        Stream webStream = null;
        StreamReader mStreamReader = null;
        string reaResult = string.Empty;

        //响应请求  
        try
        {
            //获取响应Stream  
            webResponse = (HttpWebResponse)webRequest.GetResponse();
            webStream = webResponse.GetResponseStream();

            //读取服务器上的返回数据  
            mStreamReader = new StreamReader(webStream, mCode);

            //读取流中的结果  
            reaResult = mStreamReader.ReadToEnd();
        }
        catch (Exception ex)
        {
            // GetResponse throws WebException for HTTP error statuses as well as for network
            // failures, so both arrive here and are wrapped.
            throw new Exception("接收服务器返回页面时发生错误！", ex);
        }
        finally
        {
            // 关闭响应流  
            if (webStream != null)
            {
                webStream.Flush();
                webStream.Close();
                webStream.Dispose();
            }
            if (mStreamReader != null)
            {
                mStreamReader.Close();
            }

            if (webResponse != null)
            {
                webResponse.Close();
            }
        }

        // Surrounding whitespace, such as a trailing newline from the server, is removed before
        // the text is parsed as JSON.
        return reaResult.Trim();
    }

    /// <summary>
    /// 加密数据
    /// </summary>
    /// <param name="encryptstring"></param>
    /// <param name="keys"></param>
    /// <returns></returns>
    public static string DESEncrypt(string encryptstring, string keys)
    {
        try
        {
            string reaString;

            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            // Encoding.Unicode is UTF-16, two bytes per character, and DES needs an 8-byte key, so
            // keys must be exactly four characters long. The same bytes also serve as the IV. Any
            // other length makes CreateEncryptor throw, and that error is wrapped below.
            byte[] byKey = Encoding.Unicode.GetBytes(keys);
            byte[] toEncryptArray = Encoding.Unicode.GetBytes(encryptstring);

            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(byKey, byKey), CryptoStreamMode.Write);
            cs.Write(toEncryptArray, 0, toEncryptArray.Length);
            cs.FlushFinalBlock();
            // The ciphertext is returned as Base64 text, the form that DESDecrypt expects.
            reaString = Convert.ToBase64String(ms.ToArray());

            return reaString;
        }
        catch (Exception ex)
        {
            throw new System.ApplicationException("加密失败"+encryptstring, ex);
        }
    }

    /// <summary>
    /// 解密数据
    /// </summary>
    /// <param name="decryptstring"></param>
    /// <param name="keys"></param>
    /// <returns></returns>
    public static string DESDecrypt(string decryptstring, string keys)
    {
        try
        {
            string reaString;

            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            byte[] byKey = Encoding.Unicode.GetBytes(keys);
            // The input must be Base64 produced as in DESEncrypt. Malformed Base64, a wrong key or
            // bad padding all end in the ApplicationException below.
            byte[] toDecryptArray = Convert.FromBase64String(decryptstring);

            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(byKey, byKey), CryptoStreamMode.Write);
            cs.Write(toDecryptArray, 0, toDecryptArray.Length);
            cs.FlushFinalBlock();
            // The plaintext bytes are read back as UTF-16, matching how DESEncrypt encoded them.
            reaString = Encoding.Unicode.GetString(ms.ToArray());

            return reaString;
        }
        catch (Exception ex)
        {
            throw new System.ApplicationException("解密失败"+ decryptstring , ex);
        }
    }
}
