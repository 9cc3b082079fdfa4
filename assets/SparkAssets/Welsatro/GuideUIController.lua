-- The guide's screen: the mask, the hand, the info text and the highlighted button the guide
-- shows; each function keeps what it is given.
GuideUIController = GuideUIController or {}
local ui = GuideUIController

local function keep(name, ...)
	local fields = {...}
	ui[name] = function(...)
		for i, field in ipairs(fields) do ui[field] = select(i, ...) end
	end
end

keep("SetMask", "mask")
keep("EnableMask", "maskEnabled")
keep("ShowInfo", "info")
keep("SetInfoPosition", "infoPosition")
keep("SetClickTip", "clickTip")
keep("SetButton", "buttonPosition", "buttonOffset", "buttonSize")
keep("SetHitPos", "hitPos")
keep("SetItemList", "itemList")
keep("SetBombHand", "bombHand", "bombHandPosition")
keep("ShowHand", "handFrom", "handTo")

function ui.OpenUI()
	Profile.GetUI("GuideUI").instance = ui
end

function ui.CloseUI()
	Profile.GetUI("GuideUI").instance = nil
end

function ui.HideInfo()
	ui.info = nil
end

function ui.HideHand()
	ui.handFrom, ui.handTo = nil, nil
end

function ui.SetTop()
	ui.onTop = true
end

function ui.OpenNickNameUI()
	Profile.GetUI("RandomNameUI").instance = {focus = true}
end

-- The hand sits where the guide points: the canvas position is kept as it is.
function ui.GetHandLocalPos(position)
	return position
end
