-- The battle's Lua side when the battle scene runs on its own: the Profile functions the battle
-- asks and the battle UI it drives, each doing the least its name says.
Profile = Profile or {}
BattleUIController = BattleUIController or {}

Profile.userLevel = 1

function Profile.GetCurUserLevel()
	return Profile.userLevel
end

function BattleUIController.CloseUI()
	BattleUIController.opened = false
end
