// [Tooltip] in a file that imports both UnityEngine and BehaviorDesigner.Runtime.Tasks means the engine's attribute (both are editor hints).
global using TooltipAttribute = UnityEngine.TooltipAttribute;
