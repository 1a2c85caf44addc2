// Stand-ins for the maker's own modules (Zalvotia.*), which cannot be had: empty modules and the toolbar-count contract.
using Volo.Abp.Modularity;

namespace Zalvotia.Abp.Sms.Shared { public class AbpSmsSharedModule : AbpModule; }

namespace Zalvotia.Ics.DeviceHealth { public class DeviceHealthCheckerModule : AbpModule; }

namespace Zalvotia.Ics.MessageNumber { public class MessageNumberDomainSharedModule : AbpModule; }

namespace Zalvotia.Ics.MessageNumber.Toolbars
{
    public interface IMessageNumberAppServiceContributor
    {
        Task<MessageNumberInfo> GetInfoAsync();
    }

    public class MessageNumberInfo
    {
        public string Key { get; set; }
        public string Name { get; set; }
        public int Count { get; set; }
    }
}
