/*
 * Requests that a wait indicator be shown or hidden. Each constructor packs Show, an optional
 * Label and an optional acting mediator into an anonymous body, and the properties read them back
 * through the indexer by member name.
 */
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;

namespace Cybelor.PriroDor.Mobile.Common.View
{
    public class ShellLoadingNotification : Notification
    {
        public new const string NAME = "Shell/Wait";

        public ShellLoadingNotification(bool show) : base(NAME, new
        {
            Show = show
        }) { }
        public ShellLoadingNotification(bool show, string label) : base(NAME, new
        {
            Show = show,
            Label = label
        }) { }
        public ShellLoadingNotification(string label) : base(NAME, new
        {
            Show = true,
            Label = label
        }) { }
        /// <summary>
        /// Adds the mediator that triggered the wait so receivers can tell who asked for it.
        /// </summary>
        public ShellLoadingNotification(IMediator actingMediator, bool show)
            : base(NAME,
                  new
                      {
                          Mediator = actingMediator,
                          Show = show
                      }
                ) { }
        public ShellLoadingNotification(IMediator actingMediator, bool show, string label)
            : base(NAME,
                  new
                  {
                      Mediator = actingMediator,
                      Show = show,
                      Label = label
                  }
                ) { }

        /// <summary>
        /// The as cast yields null when no mediator was packed or it is not an IMediator.
        /// </summary>
        public IMediator ActingMediator { get { return this["Mediator"] as IMediator; } }

        /// <summary>
        /// Every constructor sets Show, and this cast unboxes it.
        /// </summary>
        public bool Show { get { return (bool) this["Show"]; } }

        /// <summary>
        /// Falls back to "Loading..." when the indexer yields null, for example from the
        /// constructors that take no label or when a null label is passed.
        /// </summary>
        public string Label { get { return (string) (this["Label"] ?? "Loading..."); } }
    }
}
