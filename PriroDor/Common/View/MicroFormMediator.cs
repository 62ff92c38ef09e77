/*
 * Base mediators for MicroFormView screens. The constructors hand the base either a ready view or
 * a view type, plus an optional name. When the view is created, OnViewCreated runs OnShowBegin and
 * then raises Show. OnShowComplete enables and focuses the view, and OnResume raises Resume. The
 * generic subclass only narrows ViewComponent to TView and supplies typeof(TView) to the
 * type-based constructors.
 */
using System;
using Cybelor.EvraRen.FluidUI.Controls;
using Cybelor.EvraRen.MVC.Patterns;

namespace Cybelor.PriroDor.Mobile.Common.View
{
    public abstract class MicroFormMediator : Mediator
    {
        /// <summary>
        /// Hides the base class constant of the same name.
        /// </summary>
        public new const string MEDIATOR_NAME = "Mediator Name";

        public EventHandler Show;
        public EventHandler Resume;

        protected MicroFormMediator(MicroFormView viewComponent)
            : base(null, viewComponent)
        {
        }

        protected MicroFormMediator(Type viewType, string mediatorName)
            : base(viewType, mediatorName)
        {
        }

        protected MicroFormMediator(string mediatorName, MicroFormView viewComponent)
            : base(mediatorName, viewComponent)
        {
        }

        /// <summary>
        /// The explicit cast throws InvalidCastException if the base holds a view that is not a
        /// MicroFormView.
        /// </summary>
        public new MicroFormView ViewComponent
        {
            get { return (MicroFormView)base.ViewComponent; }
        }

        /// <summary>
        /// Returns a configuration with only the ShellConfiguration constructor defaults, which
        /// means a "Back" button and the "Default" menu context.
        /// </summary>
        public virtual ShellConfiguration ConfigureShell()
        {
            return new ShellConfiguration();
        }

        public virtual void OnShowBegin()
        {
            
        }

        public void OnResume()
        {
            if (Resume != null) Resume(this, new EventArgs());
        }

        /// <summary>
        /// Re-enables the view and gives it input focus once showing has finished.
        /// </summary>
        public virtual void OnShowComplete()
        {
            ViewComponent.Enabled = true;
            ViewComponent.Focus();
        }

        public virtual bool KeepRegistered
        {
            get { return false; }
        }

        /// <summary>
        /// The base runs first, then OnShowBegin, then Show subscribers, so overrides of
        /// OnShowBegin run before any Show handler.
        /// </summary>
        public override void OnViewCreated()
        {
            base.OnViewCreated();

            OnShowBegin();

            if (Show != null) Show(this, new EventArgs());
        }

        /// <summary>
        /// Method to optionally add additional data to the context menu
        /// </summary>
        public virtual object GetContextMenuData()
        {
            return null;
        }

        /// <summary>
        /// Both argument checks happen before any call. Control.Invoke runs the action
        /// synchronously on the view's thread when called from elsewhere; otherwise it runs inline.
        /// </summary>
        protected void InvokeUIThread(Action codeToRun)
        {
            if (ViewComponent == null)
                throw new InvalidOperationException("Cannot Invoke UI Thread with null ViewComponent");

            if (codeToRun == null)
                throw new ArgumentNullException("codeToRun");

            if (ViewComponent.InvokeRequired)
                ViewComponent.Invoke(codeToRun);
            else
                codeToRun();
        }
    }

    public class MicroFormMediator<TView> : MicroFormMediator where TView : MicroFormView
    {
        protected MicroFormMediator(TView viewComponent)
            : base(null, viewComponent)
        {
        }

        /// <summary>
        /// Passes the view type and a null name, leaving view creation to the base.
        /// </summary>
        protected MicroFormMediator()
            : base(typeof(TView), null)
        {
        }

        protected MicroFormMediator(string mediatorName, TView viewComponent)
            : base(mediatorName, viewComponent)
        {
        }

        protected MicroFormMediator(string mediatorName)
            : base(typeof(TView), mediatorName)
        {
        }

        /// <summary>
        /// Same cast as the base property, narrowed to TView.
        /// </summary>
        public new TView ViewComponent
        {
            get { return (TView) base.ViewComponent; }
        }
    }
}
