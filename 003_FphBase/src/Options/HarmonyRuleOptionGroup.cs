using System.ComponentModel;

namespace FphBase.Options
{
    /// <summary>
    /// A named group of harmony rules. The group is itself the list of its rules, so a grouped
    /// CollectionView can bind to it. Setting Enabled sets it on every rule of the group.
    /// </summary>
    public class HarmonyRuleOptionGroup : List<HarmonyRuleOption>, INotifyPropertyChanged
    {
        private bool _enabled = true;

        public HarmonyRuleOptionGroup(string name, List<HarmonyRuleOption> rules, bool isVipGroup = false)
            : base(rules)
        {
            Name = name;
            VipOnly = isVipGroup;
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        public bool Enabled
        {
            get => _enabled;
            set
            {
                _enabled = value;
                ForEach(x => x.Enabled = value);
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Enabled)));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(VipVisible)));
            }
        }

        public string Name { get; }

        public List<HarmonyRuleOption> Rules => this;

        public bool VipOnly { get; }

        /// <summary>
        /// The "VIP" tag shows on a VIP group while the subscription keeps it locked.
        /// </summary>
        public bool VipVisible => VipOnly && !Enabled;
    }
}
