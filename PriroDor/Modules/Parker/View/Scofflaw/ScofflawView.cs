using System.Collections.Generic;
using Android.App;
using Android.Widget;
using Cybelor.EvraRen.AndroidUI;
using Cybelor.EvraRen.AndroidUI.DynamicList;
using Cybelor.PriroDor.Mobile.Common.View;

namespace Cybelor.PriroDor.Mobile.Modules.Parker.View.Scofflaw
{
    /// <summary>
    /// The scofflaw screen: the action's description, the plate, the amount owed and the number of notices.
    /// </summary>
    [Activity(Label = "Scofflaw")]
    public class ScofflawView : MicroFormView
    {
        private ListView _list;

        public TextView ActionDescription;
        public TextView PlateText;
        public string Pay;
        public string Notices;

        protected override void SetCurrentViewContent()
        {
            base.SetCurrentViewContent();
            SetContentView(Resource.Layout.Scofflaw);

            _list = FindViewById<ListView>(Resource.Id.ScofflawListView);
            ActionDescription = new TextView(this);
            PlateText = new TextView(this);
        }

        /// <summary>Shows the values set on the view as the rows of the list.</summary>
        public void Bind()
        {
            _list.Adapter = new DynamicDataAdapter(this, new List<Android.Views.View>
            {
                ActionDescription,
                PlateText,
                new PropertyView(this, "Amount owed", Pay),
                new PropertyView(this, "Notices", Notices)
            });
        }
    }
}
