-- The battle's Lua side when the battle scene runs on its own: the Profile functions the battle
-- asks and the battle UI it drives.
require "Profile"
require "Screens"
require "BattleUIController"
