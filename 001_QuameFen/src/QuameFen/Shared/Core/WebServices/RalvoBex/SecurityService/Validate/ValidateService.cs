using System;
using System.Collections.Generic;
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.SecurityService.Common;
using BririDex.Shared.Core.WebServices;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.SecurityService.Validate
{
  /// <summary>
  /// Logs in: checks the user's name and password and opens a session. clientType is the SessionClientType of the app.
  /// </summary>
  public class ValidateRequest : RangerRequest<ValidateRequestPayload>
  {
    /// <summary>
    /// Lowercase alias for Payload, so the same object is reachable under the name "req".
    /// </summary>
    public ValidateRequestPayload req
    {
      get { return this.Payload; }
    }
  }

  public class ValidateRequestPayload : RangerRequestPayload
  {
    public string username { get; set; }
    public string password { get; set; }
    public int clientType { get; set; }
    public string AppEnvironment { get; set; }
    public GPSDataObject GPS { get; set; }
    public ValidateRequestPayload() : base()
    {
      this.GPS = new GPSDataObject(true);
    }
  }

  public class ValidateResponse : RangerResponse<ValidateResponsePayload>
  {
  }

  public class ValidateResponsePayload : RangerResponsePayload
  {
    public SessionContextDataObject Context { get; set; }
    public DropboxCredentialsDataObject Dropbox { get; set; }
  }

  /// <summary>
  /// The session opened by a login; SessionCredentialsType is 1 for a driver, 2 for a user.
  /// </summary>
  public class SessionContextDataObject : BaseJsonObject
  {
    public long SessionID { get; set; }
    public long CompanyID { get; set; }
    public string CompanyName { get; set; }
    public string Username { get; set; }
    public int SessionCredentialsType { get; set; }
    public string DriverNumber { get; set; }
    public string TruckNumber { get; set; }
  }

  /// <summary>
  /// The company's cloud storage account; a refresh token is preferred to an access token, which
  /// is preferred to the OAuth1 token and secret.
  /// </summary>
  public class DropboxCredentialsDataObject : BaseJsonObject
  {
    public string RefreshToken { get; set; }
    public string AccessToken { get; set; }
    public string Token { get; set; }
    public string TokenSecret { get; set; }
  }

  public class ValidateService : RangerSecurityService
  {
    protected const string METHOD_URL_SEGMENT = "validate";

    public ValidateService()
    {
      this.MethodUrlSegment = METHOD_URL_SEGMENT;
    }
  }
}
