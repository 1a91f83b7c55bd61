// Small local replacement of the IL weaving of the Realm .NET package (not served here): a stored
// property of a data class that is set while its object is in no database raises its change
// notice at once; an object in a database tells of its changes after each write (stubs/Realm).
using System.Collections.Generic;
using System.Linq;
using Fody;
using Mono.Cecil;
using Mono.Cecil.Cil;
using Mono.Cecil.Rocks;

namespace Realms.Weaver
{
    public class RealmWeaver : BaseModuleWeaver
    {
        public override void Execute()
        {
            var notify = ModuleDefinition.ImportReference(FindTypeDefinition("Realms.ObjectState").Methods.First(m => m.Name == "NotifyUnmanaged"));
            foreach (var type in ModuleDefinition.GetTypes().Where(t => t.Interfaces.Any(i => i.InterfaceType.FullName is "Realms.IRealmObject" or "Realms.IEmbeddedObject")))
                foreach (var property in type.Properties.Where(p => p.SetMethod is { IsStatic: false, HasBody: true } && type.Fields.Any(f => f.Name == $"<{p.Name}>k__BackingField")
                             && p.CustomAttributes.All(a => a.AttributeType.FullName != "Realms.IgnoredAttribute")
                             // A setter that PropertyChanged.Fody made raise its own name already tells of it.
                             && !p.SetMethod.Body.Instructions.Any(i => i.OpCode == OpCodes.Ldstr && (string)i.Operand == p.Name)))
                {
                    var body = property.SetMethod.Body;
                    body.SimplifyMacros();
                    foreach (var ret in body.Instructions.Where(i => i.OpCode == OpCodes.Ret).ToList())
                    {
                        // The return becomes the notice's first instruction, so every branch to it reaches the notice.
                        ret.OpCode = OpCodes.Ldarg_0;
                        var at = body.Instructions.IndexOf(ret);
                        body.Instructions.Insert(at + 1, Instruction.Create(OpCodes.Ldstr, property.Name));
                        body.Instructions.Insert(at + 2, Instruction.Create(OpCodes.Call, notify));
                        body.Instructions.Insert(at + 3, Instruction.Create(OpCodes.Ret));
                    }
                    body.OptimizeMacros();
                }
        }

        public override IEnumerable<string> GetAssembliesForScanning() => new[] { "Realm" };

        public override bool ShouldCleanReference => false;
    }
}
