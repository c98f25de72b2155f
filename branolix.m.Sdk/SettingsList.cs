using System.Collections.Generic;
using System.Linq;

namespace branolix.m.Sdk
{
    public class SettingsList : List<Setting>
    {
        /// <summary>
        /// A key that is not in the list yet is added without a value, so GetValue gives the
        /// caller's default and SetValue stores a new setting.
        /// </summary>
        public Setting this[string key]
        {
            get
            {
                var setting = this.FirstOrDefault(s => s.Key == key);
                if (setting == null)
                    Add(setting = new Setting { Key = key });
                return setting;
            }
        }
    }
}
