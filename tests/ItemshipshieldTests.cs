using shipshieldslots;
using Vintagestory.API.Common;
using Vintagestory.Host;
using Xunit;

public class ItemshipshieldTests
{
    [Fact]
    public void StartRegistersTheShieldClass()
    {
        var api = new HostCoreAPI();
        new shipshieldslotsModSystem().Start(api);

        Assert.IsAssignableFrom<IAttachableToEntity>(Activator.CreateInstance(api.ItemClasses["Itemshipshield"]));
    }
}
