/*
 * Parent form model that only forwards the application model to its base.
 */
using Haestad.Framework.Application;
using Haestad.Idaho.Application;


namespace WO.NET.FixCrossingLinks.Water.Application
{
    public class WaterParentFormModel :IdahoParentFormModel
    {
        public WaterParentFormModel(IApplicationModel appModel)
            : base(appModel)
        {
        }
    }
}
