local clock = GameTime.Instance
clock:SetServerTime(1710460800)
print("server date:", clock:GetServerDateTime(), "days in its month:", clock:GetDaysOfCurrentMonth())
print("one hour, two minutes, five seconds:", GameTime.SecondToStr(3725))
delayHide:resetHideTime(1.5)
print("the panel hides after", delayHide.hideTime, "s")
