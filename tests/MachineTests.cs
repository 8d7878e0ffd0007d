/*
 * Tests the slot machine tower. Popup finds the one DamageNumber whose left text ends with a given
 * suffix. WalkAwayToAccept reads the pending offer, the popup ending in "?". It then steps the
 * player straight down from the tower and checks that the tower is still rolled half a unit short
 * of the distance, and that at the distance the roll ends and the same text shows ending in " it
 * is!". The ticket tests seed Random first so the rolled offer repeats from run to run. The thief
 * test follows the money bar's fill as the thief drains it and then as ChangeHealth moves it.
 */
using System.Linq;
using DamageNumbersPro;
using UnityEngine;
using Xunit;

public class MachineTests
{
    /// <summary>
    /// Texts that are null are skipped. SingleOrDefault gives null when nothing matches and throws
    /// if two popups match.
    /// </summary>
    private static string Popup(string ending) => Object.FindObjectsOfType<DamageNumber>().Select(n => n.leftText).SingleOrDefault(t => t != null && t.EndsWith(ending));

    /// <summary>
    /// With an offer shown, walks the player to just short of the distance, where it still stands,
    /// then to the distance, where the offer is applied as shown.
    /// </summary>
    private static void WalkAwayToAccept(Scenes s, float distance)
    {
        string offer = Popup("?");
        Assert.NotNull(offer);
        // For a distance of 5, the player stands 4.5 below the tower here, then 5 below it.
        s.player.transform.position = s.tower.transform.position - new Vector3(0f, distance - 0.5f, 0f);
        Engine.Frame();
        Assert.True(s.tower.rolled);
        s.player.transform.position = s.tower.transform.position - new Vector3(0f, distance, 0f);
        Engine.Frame();
        Assert.False(s.tower.rolled);
        Assert.Equal(offer.Replace("?", " it is!"), Popup("it is!"));
    }

    [Fact]
    public void EPullsOutOfAWaveWithinThreeWithATicketAndWalkingToFiveAppliesTheOfferAndStartsAWave()
    {
        Random.InitState(1);
        Scenes s = Play.Game();
        PlayerHealth health = s.player.GetComponent<PlayerHealth>();
        PlayerMovement movement = s.player.GetComponent<PlayerMovement>();
        PlayerShoot shoot = s.player.GetComponent<PlayerShoot>();
        // Lowering health makes a heal offer visible as health above 10, one of the four outcomes
        // accepted below.
        health.ChangeHealth(-10);
        s.tower.playerTickets = 1;
        // From the starting position this press takes no ticket.
        Play.Press(KeyCode.E);
        Assert.Equal(1, s.tower.playerTickets);

        s.player.transform.position = new Vector3(0f, 0.5f, 0f);
        // In reach, but with no ticket, E takes nothing.
        s.tower.playerTickets = 0;
        Play.Press(KeyCode.E);
        Assert.Equal(0, s.tower.playerTickets);

        s.tower.playerTickets = 1;
        Play.Press(KeyCode.E);
        Assert.Equal(0, s.tower.playerTickets);
        // The offer is not up after 0.9 s but is up by 1.1 s.
        Engine.Play(0.9f);
        Assert.Null(Popup("?"));
        Engine.Play(0.2f);
        Assert.Equal("x0", s.text.text);
        WalkAwayToAccept(s, 5f);
        Assert.True(health.GetHealth() > 10 || health.maxHealth > 20 || movement.moveSpeed > movement.startMoveSpeed || shoot.shootSpeed < shoot.startShootSpeed);
        Assert.Contains(Object.FindObjectsOfType<DamageNumber>(), n => n.topText == "Wave 1");

        // No pull during a wave.
        Engine.Play(1.1f);
        // This press comes 1.1 s after the wave began, so a refused pull shows as the ticket being
        // kept.
        s.player.transform.position = new Vector3(0f, 0.5f, 0f);
        s.tower.playerTickets = 1;
        Play.Press(KeyCode.E);
        Assert.Equal(1, s.tower.playerTickets);
    }

    [Fact]
    public void TheTutorialMachineTakesEOnceEnabledAndAcceptsAtFour()
    {
        Random.InitState(15);
        Scenes s = Scenes.Tutorial();
        Engine.Frame();
        s.player.transform.position = new Vector3(0f, 0.5f, 0f);
        // The machine starts disabled here, so this press brings up no offer.
        Play.Press(KeyCode.E);
        Engine.Play(1.1f);
        Assert.Null(Popup("?"));

        s.tower.enabled = true;
        Play.Press(KeyCode.E);
        Engine.Play(1.1f);
        WalkAwayToAccept(s, 4f);
        // "+10% Shooting Speed" cuts a tenth of the starting cooldown.
        Assert.Equal(0.27f, s.player.GetComponent<PlayerShoot>().shootSpeed, 0.001f);
    }

    [Fact]
    public void AThiefDrainsTheMachineFiveEveryTwoSecondsUntilItsDeathTransitionOpens()
    {
        Scenes s = Play.Game(false);
        Transform middle = s.tower.transform.Find("MiddlePoint");
        Enemy thief = Play.Spawn(s.thiefEnemy, 0f, -4f).GetComponent<Enemy>();
        // Within 2 s the thief reaches MiddlePoint and stops there.
        Engine.Play(2f);
        Assert.True(Vector2.Distance(thief.transform.position, middle.position) < 1.5f);
        Assert.Equal(Vector2.zero, thief.rb.velocity);
        // Standing, it faces the way it last walked.
        Assert.Equal("EnemyUpIdle", thief.GetComponent<Animator>().GetCurrentAnimatorClipInfo(0)[0].clip.name);
        // The bar holds for the first 2 s of standing and then loses 0.05 every 2 s: 1, then 0.95,
        // then 0.9.
        Assert.Equal(1f, s.tower.moneyBarFill.fillAmount);
        Engine.Play(2f);
        Assert.Equal(0.95f, s.tower.moneyBarFill.fillAmount);
        Engine.Play(2f);
        Assert.Equal(0.9f, s.tower.moneyBarFill.fillAmount);

        GameObject death = s.transitions.Find(t => t.name.Contains("slot machine")).transition;
        // From 0.9, adding 100 reads as a full bar. The -250 then takes it to 0, and only then is
        // the death transition active.
        s.tower.ChangeHealth(100);
        Assert.Equal(1f, s.tower.moneyBarFill.fillAmount);
        Assert.False(death.activeSelf);
        s.tower.ChangeHealth(-250);
        Assert.Equal(0f, s.tower.moneyBarFill.fillAmount);
        Assert.True(death.activeSelf);
    }
}
