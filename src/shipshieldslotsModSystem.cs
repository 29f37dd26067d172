using shipshieldslots.items;
using Vintagestory.API.Common;
using Vintagestory.API.Server;
using Vintagestory.API.Client;

namespace shipshieldslots;

public class shipshieldslotsModSystem : ModSystem
{
    // Called on server and client when loading is done
    public override void Start(ICoreAPI api)
    {
        base.Start(api);

        // Registers the item class under the name the item JSON refers to, so the name passed here
        // must stay equal to the class name.
        api.RegisterItemClass(nameof(Itemshipshield), typeof(Itemshipshield));
    }
        
    // Called on server when loading is done
    public override void StartServerSide(ICoreServerAPI api)
    {
        base.StartServerSide(api);
    }

    // Called on client when loading is done
    public override void StartClientSide(ICoreClientAPI capi)
    {
        base.StartClientSide(capi);
    }
}
