using System.Collections.Generic;
using Common;
using Xunit;
using ZenreVex.Common;

namespace CalsaLia.Tests.Common
{
    public class ViewModelBaseTests
    {
        [Fact]
        public void ConstructorSetsModelAndGetModelReadsTheEdits()
        {
            var parent = new object();
            var changed = new List<string>();
            var vm = new ColorDialogViewModel("#FF0000") { Parent = parent };
            vm.SelectedColorChanged += (s, e) => changed.Add(e.Value);

            Assert.Equal("#FF0000", vm.SelectedColor);
            Assert.Equal("#FF0000", vm.Model);

            vm.SelectedColor = "#00FF00";

            Assert.Equal("#00FF00", vm.GetModel());
            Assert.Equal("#00FF00", vm.GetModelBase());
            Assert.Equal(new[] { "#00FF00" }, changed);
            Assert.Same(parent, ((IHasParent)vm).Parent);
        }
    }
}
