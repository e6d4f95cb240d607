// The helpers of RainUtils (StringUtils, RegistryHelpers, WndUtils, ProcHook, MachineInfo) are used
// unqualified throughout the add-in, so the namespace is imported for every file.
global using RainUtils;
