-- The battle screen: each function keeps what the battle gives it, for the screen to show.
BattleUIController = BattleUIController or {}
local ui = BattleUIController

-- Functions that keep their arguments under the names given.
local function keep(name, ...)
	local fields = {...}
	ui[name] = function(...)
		for i, field in ipairs(fields) do ui[field] = select(i, ...) end
	end
end

function ui.OpenUI()
	ui.opened = true
	Profile.GetUI("BattleUI").instance = ui
end

function ui.CloseUI()
	ui.opened = false
	Profile.GetUI("BattleUI").instance = nil
end

keep("ShowLoading", "loading")
keep("SetHP", "hp", "maxHP")
keep("SetDistance", "distance", "baseDistance")
keep("SetScore", "score")
keep("SetGold", "gold")
keep("SetBombCount", "bombCount", "tempBombCount", "bombEnabled")
keep("SetBoxNum", "boxNum", "boxEnabled")
keep("SetHelpVisible", "helpVisible", "helpX", "helpY")
keep("SetFuryTime", "furyTime")
keep("SetEdge", "edge")
keep("SwitchFury", "furyOn")
keep("SwitchBomb", "bombOn")
keep("SwitchHpFill", "ghostHp")
keep("EnableBossHp", "bossHpSections")
keep("SetBossHp", "bossHp")
keep("SetChallengeHp", "challengeHp", "challengeSide")
keep("ShowArenaTimer", "arenaTimer")
keep("ShowStartDash", "dashCycle", "dashLoop")
keep("AddComboCount", "combo")
keep("PetCharge", "petCharged")
keep("ShowReviveUI", "reviveBattleType", "reviveShown")
keep("ShowStatistics", "damages", "statisticsScore")
keep("ShowSettlements", "settlementType", "win", "settlementGold", "settlementScore")
keep("EnableEffect", "effect", "effectTime")
keep("UpdateEffectTime", "effect", "effectTime")
keep("PauseBuff", "pausedBuff")
keep("ResumeBuff", "resumedBuff")

function ui.DisableEffect(effect)
	ui.effect = nil
end

function ui.DisableBossHp()
	ui.bossHp = nil
end

function ui.DisableCommonHp()
	ui.hp = nil
end

function ui.HideComboCount()
	ui.combo = nil
end

function ui.HideStartDash()
	ui.dashCycle = nil
end

function ui.HideInfo()
	ui.infoHidden = true
end

function ui.BossWarning()
	ui.bossWarnings = (ui.bossWarnings or 0) + 1
end

function ui.OnPause()
	ui.paused = true
	LorroVia.Game.instance:PauseGame()
end

function ui.ShowCountDown()
	ui.countDown = true
end

function ui.ShowBombButton()
	ui.bombButton = true
end

function ui.SetBombFire()
	ui.bombFired = true
end

function ui.SetFuryFire()
	ui.furyFired = true
end
