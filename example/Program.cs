// The start: loads TelsaTo as BepInEx would, sets up the game's language and ObjectDB, and makes
// the game calls that the plug-in's patches hook, printing what the player sees.
using System;
using System.Linq;
using UnityEngine;
using TelsaTo;

public static class Program
{
    public static void Main()
    {
        Launch plugin = Host.Start();

        Player player = Host.MakeLocalPlayer();
        player.m_rightItem = Host.ItemData("SwordBronze");
        player.m_skills.GetSkill(Skills.SkillType.Swords).m_level = 60f;
        // Host sets only m_fullAdrenalineSE on trinkets, so this equip status is non-null only if
        // the plug-in filled it in.
        StatusEffect trinketStatus = Host.ItemData("TrinketIronHealth").m_shared.m_equipStatusEffect;
        // The effect is looked up by name hash in ObjectDB.m_StatusEffects; when it is not
        // registered there, nothing is added.
        player.GetSEMan().AddStatusEffect(trinketStatus.NameHash());
        Show("Wearing the trinket", player);

        for (int i = 0; i < 4; i++)
        {
            Time.time += 1f;
            // The stub clamps the sum to GetMaxAdrenaline, which answers 0 unpatched, so any gain
            // shown here comes from a patch.
            player.AddAdrenaline(30f);
            Show("Gained 30", player);
        }
        Console.WriteLine("Adrenaline bar flashes: " + Hud.instance.m_adrenalineBarFlashes);

        Character target = new GameObject("Greydwarf").AddComponent<Character>();
        HitData hit = new HitData();
        hit.m_damage.m_slash = 20f;
        hit.SetAttacker(player);
        // The stub RPC_Damage leaves the hit untouched, so any change to the 20 slash is a patch's
        // doing.
        target.RPC_Damage(0L, hit);
        Console.WriteLine("A 20 slash hit at full adrenaline deals " + hit.m_damage.m_slash.ToString("0.##"));

        for (int second = 1; second <= 8; second++)
        {
            Time.time += 1f;
            // Each tick adds one second to every active effect and drops those whose ttl has run
            // out.
            player.GetSEMan().Update(1f);
            Show(second + " s later", player);
        }

        float before = player.GetAdrenaline();
        // The stub StartAttack spends no adrenaline.
        player.StartAttack(target, true);
        Console.WriteLine("The secondary attack spends " + (before - player.GetAdrenaline()).ToString("0.##") + " adrenaline");

        Console.WriteLine();
        Console.WriteLine(Localization.instance.Localize(trinketStatus.m_name) + ":");
        Console.WriteLine(player.GetSEMan().GetStatusEffect(trinketStatus.NameHash()).GetTooltipString());
        Host.Send(plugin, "OnDestroy");
    }

    private static void Show(string when, Player player)
    {
        string effects = string.Join(", ", player.GetSEMan().m_statusEffects.Select(se => Localization.instance.Localize(se.m_name)));
        Console.WriteLine(when + ": adrenaline " + player.GetAdrenaline().ToString("0.##") + "/" + player.GetMaxAdrenaline() + ", effects: " + effects);
    }
}
