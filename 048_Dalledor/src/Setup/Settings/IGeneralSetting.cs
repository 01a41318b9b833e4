// The older edition of the framework (040) named the untyped setting contract IGeneralSetting;
// this edition names it ISetting. Both are one contract: the parts written against either name
// use the one ISetting hierarchy (its property bag store is in SettingPropertyBagExtensions.cs).
global using IGeneralSetting = Dalledor.Setup.Settings.ISetting;
