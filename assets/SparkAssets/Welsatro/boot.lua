-- The boot module, which Main runs first: the client's Lua side in its plainest form. The C# calls
-- the functions of storage (the login and loading screens), Profile (the player's data) and
-- BattleUIController (the battle screen); each keeps what it is given and prints it.
require "Welsatro.storage"
require "Welsatro.Profile"
require "Welsatro.BattleUIController"

print("[lua] boot: storage, Profile and BattleUIController are ready")
