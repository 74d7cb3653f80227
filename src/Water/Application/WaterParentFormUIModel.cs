/*
 * Parent form UI model that forwards the form model to its base, passing false as the base's
 * second argument.
 */
using Haestad.Idaho.Application;
using Haestad.Framework.Windows.Application;
using Haestad.Framework.Application;

namespace WO.NET.FixCrossingLinks.Water.Application
{
    public class WaterParentFormUIModel: IdahoParentFormUIModel   

    {
        public WaterParentFormUIModel(HaestadParentFormModel formModel) : base (formModel, false) { }
    }
}
