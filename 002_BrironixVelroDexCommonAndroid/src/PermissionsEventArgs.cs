namespace Brironix.VelroDex.Common.Android
{
  using System;
  using global::Android.Content.PM;

  /// <summary>
  /// Represents the permissions event arguments.
  /// </summary>
  public class PermissionsEventArgs : EventArgs
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="T:Brironix.VelroDex.Common.Android.PermissionsEventArgs"/> class.
    /// </summary>
    /// <param name="requestCode">Request code.</param>
    /// <param name="grantResults">Grant results.</param>
    public PermissionsEventArgs(int requestCode, Permission[] grantResults)
    {
      // The request code carries the PermissionsEnum value that the request was sent with.
      this.RequestCode = requestCode;
      // The array is kept by reference and holds one entry per requested permission, or none if
      // the request was cancelled.
      this.GrantResults = grantResults;
    }

    /// <summary>
    /// Gets the request code.
    /// </summary>
    /// <value>The request code.</value>
    public int RequestCode { get; private set; }

    /// <summary>
    /// Gets the grant results.
    /// </summary>
    /// <value>The grant results.</value>
    public Permission[] GrantResults { get; private set; }
  }
}
