/*
 * Command that retries the pending blob downloads when an HTTP access status notification reports
 * that access is available.
 */
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using static Cybelor.PriroDor.Mobile.Common.Model.Proxy.NetworkProxy;

namespace Cybelor.PriroDor.Mobile.Common.Controller
{
  /// <summary>
  /// Initiates download of all Missing Blobs
  /// </summary>
  public class DownloadMissingImages: SimpleCommand
  {
    public override void Execute(INotification notification) {
      // Any other notification type, or a status without HTTP access, returns before base.Execute,
      // so no retry starts while offline.
      HttpAccessStatusNotification networkStatusChange = notification as HttpAccessStatusNotification;
      if (networkStatusChange == null)
        return;

      if (!networkStatusChange.HasHttpAccess)
        return;

      base.Execute(notification);

      BlobProxy blobProxy = this.Facade.RetrieveProxy<BlobProxy>();
      // When no BlobProxy is registered, the command does nothing.
      if (blobProxy != null) {
        blobProxy.RetryDownload();
      }
    }
  }
}
