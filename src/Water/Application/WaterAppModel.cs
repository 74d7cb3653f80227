/*
 * Application model for the tool; sets the water platform license type and passes the platform
 * version and arguments to its base.
 */
using Haestad.LicensingFacade;
using Haestad.Idaho.Application;
using Haestad.Framework.Application;


namespace WO.NET.FixCrossingLinks.Water.Application
{
    /// <summary>
    /// Application Model for the Water Products.
    /// </summary>
    public class WaterAppModel : IdahoApplicationModel
    {
        public WaterAppModel(object[] args, string platformVersion)
            : base(LicensePlatformType.ProductWaterPlatform, platformVersion, args)
        {
        }
    }
}
