-- The boot module, which Main runs first: the client's Lua side in its plainest form. The C# calls
-- the functions of storage (the login and loading screens), Profile (the player's data and the
-- screens'), BattleUIController (the battle screen) and GuideUIController (the guide's screen);
-- each keeps what it is given and prints it.
require "Welsatro.storage"
require "Welsatro.Profile"
require "Welsatro.Screens"
require "Welsatro.BattleUIController"
require "Welsatro.GuideUIController"

print("[lua] boot: storage, Profile, BattleUIController and GuideUIController are ready")

-- The modules are loaded: the hot update checks the assets.
LorroVia.Main.instance:CheckAssetInfo()
