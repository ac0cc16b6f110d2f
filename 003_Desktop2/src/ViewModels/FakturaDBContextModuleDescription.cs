/*
 * Describes one navigation module. The constructor hands only the group's Name to the base class
 * as the group title, and keeps the whole Group object in ModuleGroup1 so that its Image can still
 * be reached. Group's ToString returns Name, so a Group shown as text displays its name.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Desktop2.Common.ViewModel;
using Desktop2.Helpers;
using Desktop2.Properties;
using Desktop2.Views;
using FakturaData;
using Desktop2.FakturaDBContextDataModel;

namespace Desktop2.ViewModels
{
    public class FakturaDBContextModuleDescription : ModuleDescription<FakturaDBContextModuleDescription>
    {
        public FakturaDBContextModuleDescription(string title, string documentType, Group group, string itemImage = null, bool isRestricted = false, Func<FakturaDBContextModuleDescription, object> peekCollectionViewModelFactory = null, object entity = null)
            : base(title, documentType, @group.Name, itemImage, isRestricted, peekCollectionViewModelFactory, entity)
        {
            ModuleGroup1 = @group;
        }

        public Group ModuleGroup1 { get; set; }

        public bool UkryjWNawigacji { get; set; }
    }

    public class Group
    {
        public string Image { get; set; }

        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
