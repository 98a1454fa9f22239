using LuaInterface;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[Collection("PlayerLoop")]
public class LuaFunctionTests
{
    // Wired as UtilGame.AddLongPressEventAndClick wires a Lua panel's item: the press start passes
    // the item id to Lua and the release calls the end function.
    [Fact]
    public void LongPressOnAnItemCallsTheLuaFunctionsOfTheChunkWithTheItemId()
    {
        using (LuaState lua = new LuaState())
        {
            lua.DoString(@"
                log = {}
                function ItemPanel_OnClick(go) log[#log + 1] = 'click ' .. tostring(go) end
                function ItemPanel_OnPressStart(id) log[#log + 1] = 'start ' .. id end
                function ItemPanel_OnPressEnd() log[#log + 1] = 'end' end");
            LuaFunction luaClickEvent = lua.GetFunction("ItemPanel_OnClick");
            LuaFunction luaStartEvent = lua.GetFunction("ItemPanel_OnPressStart");
            LuaFunction luaEndEvent = lua.GetFunction("ItemPanel_OnPressEnd");
            GameObject go = new GameObject("Go_Item");
            int ItemId = 1001;
            go.AddComponent<LongClickOrClick>().SetPressEvent(0.5f, () => { luaClickEvent.Call(go); },
                () => { luaStartEvent.Call(ItemId); }, () => { luaEndEvent.Call(); });

            PointerEventData data = new PointerEventData(null);
            ExecuteEvents.Execute(go, data, ExecuteEvents.pointerDownHandler);
            for (int i = 0; i < 20; i++)
                PlayerLoop.RunFrame();
            ExecuteEvents.Execute(go, data, ExecuteEvents.pointerUpHandler);

            Assert.Equal("start 1001,end", lua.DoString<string>("return table.concat(log, ',')"));
        }
    }
}
